/*
 * Installer custom action run by InstallUtil or a setup project. Install stops when the install
 * directory contains a Chinese character in the range U+4E00 to U+9FA5, and otherwise may register
 * caltaVel.exe under the machine-wide Run key. OnCommitted may launch the program, and Uninstall
 * removes the Run value. The setup must supply the LogicDir, CHECKBOXA1 and CHECKBOXA2 parameters.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Collections;
using System.Diagnostics;
using Microsoft.Win32;
using System.Text.RegularExpressions;
namespace seldeRen
{
    /// <summary>
    /// caltaVel的安装者类
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]//继承了Installer了类才能成为安装类。
    public class seldeRentaller : Installer
    {
        /// <summary>
        /// Install directory from the LogicDir parameter, used as a plain prefix, so it must end
        /// with a separator: "C:\App\" gives "C:\App\caltaVel.exe".
        /// </summary>
        string LogicDir;
        private System.ComponentModel.IContainer components = null;
        public seldeRentaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 自定义的安装函数，由InstallUtil.exe安装时调用.安装路径中包含中文时停止安装，选中时添加开机启动项.
        /// </summary>
        /// <param name="stateSaver"></param>
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            LogicDir = Context.Parameters["LogicDir"];

            Regex reg = new Regex("[\u4e00-\u9fa5]");
            if (reg.IsMatch(LogicDir))
            {
                // Throwing InstallException makes the installer framework roll back the install.
                throw new InstallException("安装路径中不允许包含中文，请重新安装！");

            }

            // A value of "1" means the startup checkbox was ticked.
            if (Context.Parameters["CHECKBOXA2"].Equals("1"))
            {
                // Opening HKLM for writing needs administrator rights, and each entry here is
                // started at every user logon.
                using (RegistryKey runKey = Registry.LocalMachine.OpenSubKey(@"software\microsoft\windows\currentversion\run", true))
                {
                    runKey.SetValue("caltaVel", LogicDir + "caltaVel.exe");
                    runKey.Close();
                }
            }

        }
        protected override void OnBeforeInstall(IDictionary savedState)
        {

            base.OnBeforeInstall(savedState);
        }
        /// <summary>
        /// 卸载时删除注册表的项
        /// </summary>
        /// <param name="savedState"></param>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            LogicDir = Context.Parameters["LogicDir"];
            
            using (RegistryKey runKey = Registry.LocalMachine.OpenSubKey(@"software\microsoft\windows\currentversion\run", true))
            {
                // Deleting only a name that is present avoids the exception DeleteValue throws for
                // a missing value.
                foreach (string valueName in runKey.GetValueNames())
                {
                    if (valueName == "caltaVel")
                    {
                        runKey.DeleteValue("caltaVel");
                    }
                }
                runKey.Close();
            }
        }
        /// <summary>
        /// The launch waits for commit, so it happens only after the install has succeeded.
        /// </summary>
        protected override void OnCommitted(IDictionary savedState)
        {
            base.OnCommitted(savedState);
            if (Context.Parameters["CHECKBOXA1"].Equals("1"))
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

                // Builds the folder of the running assembly with a trailing backslash, and the
                // next line adds another one.
                string path = assembly.Location.Remove(assembly.Location.LastIndexOf("\\")) + "\\";
                Process.Start(path + "\\caltaVel.exe");
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
