{"Event":{"Count":"0","List":[]},"Notice":{"Count":"0","List":[]}}
