/*
 * Extracts a zip archive one entry at a time and yields after each, so a caller can spread the
 * work over frames. Any entry whose path would resolve outside the export folder is skipped.
 */
using UnityEngine;
using Ionic.Zip;
using System;
using System.IO;

public class Unzip_Files : MonoBehaviour {

    public System.Collections.IEnumerator UnZipFile(string path, string export)
    {
        Debug.LogFormat("{0}:{1}", path, export);
        using (var zip = ZipFile.Read(path))
        {

            string exportPath = export;
            Debug.Log(zip.Count);

            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(exportPath) ? "." : exportPath);
            // The trailing separator stops a sibling folder such as out2 from passing the prefix
            // check for out.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                baseFull += Path.DirectorySeparatorChar;
            }

            foreach (var entry in zip)
            {

                if (!IsInsideFolder(baseFull, entry.FileName))
                {
                    Debug.LogWarningFormat("skip entry: {0}", entry.FileName);
                    continue;
                }

                entry.Extract(exportPath);
                yield return entry;

            }




        }

         File.Exists(path);

    }

    /// <summary>
    /// Combines and normalises the entry path, so entries using .. or an absolute path resolve
    /// outside the folder and fail the check.
    /// </summary>
    private static bool IsInsideFolder(string baseFull, string entryName)
    {
        string target = Path.GetFullPath(Path.Combine(baseFull, entryName));
        return target.StartsWith(baseFull, StringComparison.Ordinal);
    }
}
