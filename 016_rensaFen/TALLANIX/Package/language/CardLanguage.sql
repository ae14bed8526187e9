SELECT T0.[LangCode] FROM [OCRD] T0 WHERE T0.[CardCode] = '[%CardCode]'
