using System;
using System.Collections.Generic;
using System.IO;
using privoRa.Loader.Data;
using SwissAddonFramework.DI;
using SwissAddonFramework.Messaging;

namespace privoRa.Loader.Install
{
    /// <summary>
    /// Writes the module packages (sips) waiting in SWA_MODULES (ToInstall = 1) into the add-on
    /// folder: each file's Data parts (base64) in DataSequence order, then marks them installed.
    /// </summary>
    public class SipInstaller
    {
        public void InstallSips(string directory)
        {
            SWA_MODULES dto = new SWA_MODULES();
            if (!dto.DAO.TableExists())
            {
                return;
            }
            List<IDTO> parts = dto.DAO.GetByWhereClause("WHERE [U_DeletedF] <> 'Y' AND [U_ToInstall] = 1 ORDER BY [U_FileName], [U_DataSequence]");
            Dictionary<string, List<SWA_MODULES>> files = new Dictionary<string, List<SWA_MODULES>>();
            foreach (SWA_MODULES part in parts)
            {
                if (!files.ContainsKey(part.FileName))
                {
                    files.Add(part.FileName, new List<SWA_MODULES>());
                }
                files[part.FileName].Add(part);
            }
            foreach (KeyValuePair<string, List<SWA_MODULES>> file in files)
            {
                string data = "";
                foreach (SWA_MODULES part in file.Value)
                {
                    data += part.Data;
                }
                byte[] bytes = Convert.FromBase64String(data);
                File.WriteAllBytes(Path.Combine(directory, Path.GetFileName(file.Key)), bytes);
                Debug.WriteMessage("Sip installed: " + file.Key + " (" + bytes.Length + " bytes)", Debug.DebugLevel.INFO);
                foreach (SWA_MODULES part in file.Value)
                {
                    part.ToInstall = 0;
                    part.Save();
                }
            }
        }
    }
}
