SELECT T0.[CompnyName], T0.[CompnyAddr], T0.[Country] FROM [OADM] T0
