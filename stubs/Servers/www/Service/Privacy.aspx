<html><body><h1>Privacy Policy</h1><p>We keep your nickname, device id and play records to run the game.</p></body></html>
