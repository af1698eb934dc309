<html><body><h1>Terms of Service</h1><p>1. The game is provided as is. 2. Accounts may not be sold or shared.</p></body></html>
