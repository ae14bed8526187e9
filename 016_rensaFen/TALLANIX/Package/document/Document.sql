SELECT T0.[DocEntry], T0.[DocNum], T0.[DocDate], T0.[CardCode], T0.[CardName], T0.[DocTotal] FROM [OINV] T0 WHERE T0.[DocEntry] = [%DocEntry]
