/*
 * Registers the calderoClient service with Windows when run by installer tools: one installer sets
 * the account the process runs under, the other sets the service's name, description and automatic
 * start.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace calderoDistributed
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components = null;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller clientInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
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
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.clientInstaller = new ServiceInstaller();
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            this.clientInstaller.Description = "ZDSoft网站生成系统Asp分布式应用子站服务";
            this.clientInstaller.DisplayName = "子站服务";
            this.clientInstaller.ServiceName = "calderoClient";
            this.clientInstaller.StartType = ServiceStartMode.Automatic;
            this.Installers.AddRange(new Installer[] {
                this.serviceProcessInstaller1,
                this.clientInstaller});
        }
    }
}
