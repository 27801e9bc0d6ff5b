/*
 * Launches the external LabPlayer program for a named lab file. OpenPhysicsLab strips quotes from
 * the lab name, rejects names that resolve outside the LabFiles folder, builds one argument string
 * of single-quoted options and stores it in _cmdExeStr. ExecuteCmd then reads that field, so it
 * must only run after the string is set. The process is started without a window and is neither
 * awaited nor tracked.
 */
using System;
using System.IO;
using System.Diagnostics;
using UnityEngine;

namespace EBookPlugin.Scripts.PhysicsLab
{
    public class PhysicsLabFunc
    {
        private static PhysicsLabFunc _instance;
        public static PhysicsLabFunc Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PhysicsLabFunc();
                }
                return _instance;
            }
        }

        private String _cmdExeStr = null;
        private void ExecuteCmd()
        {
            // The folder sits beside the Unity data folder; if the folder or LabPlayer.exe is
            // missing, the call returns without any message.
            string strWorkingDirectory = Application.dataPath + "/../ThirdApp/PhysicsLab/";
            if (!Directory.Exists(strWorkingDirectory))
            {
                return;
            }
            string strExeFilePath = strWorkingDirectory + "LabPlayer.exe";
            if (!File.Exists(strExeFilePath))
            {
                return;
            }
            var startInfo = new ProcessStartInfo(strExeFilePath)
            {
                WorkingDirectory = strWorkingDirectory,
                Arguments = _cmdExeStr,
                UseShellExecute = false,
                CreateNoWindow = true,  //要使用CreateNoWindow要将UseShellExecute设置为false
            };
            Process.Start(startInfo);
        }

        public void OpenPhysicsLab(string lab)
        {
           
            string strWorkingDirectory = Application.dataPath + "/../ThirdApp/PhysicsLab/";
            // Double and single quotes are removed so the lab name cannot break the argument string,
            // whose values are delimited with single quotes. Null becomes empty.
            string safeLab = (lab ?? string.Empty).Replace("\"", string.Empty).Replace("'", string.Empty);
            // A lab path that resolves outside LabFiles is not opened.
            string labRoot = Path.GetFullPath(strWorkingDirectory + "LabFiles/");
            // The full root keeps its trailing separator, so a name like ../LabFilesOld/x, which
            // resolves to a sibling folder whose text starts like the root, still fails the prefix
            // test.
            if (!Path.GetFullPath(labRoot + safeLab).StartsWith(labRoot, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            string strOptionStr = string.Format("'FullScreen':0,'LabPath':'{0}','TargetUser':'teacher','LabObjPackagePath':'{1}'", (strWorkingDirectory + "LabFiles/" + safeLab), (strWorkingDirectory + "LabObjPackage/"));
            _cmdExeStr ="##LabPlayer{" + strOptionStr + "}";
            ExecuteCmd();
        }
    }
}
