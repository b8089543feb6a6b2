/*
 * Registers a Windows service named calderoServer that runs as LocalSystem and starts
 * automatically; install tools find this class via RunInstaller and run both installers that
 * InitializeComponent adds.
 */
using System.ComponentModel;
using System.ServiceProcess;
using System.Configuration;
using System.Configuration.Install;

namespace calderoDistributed
{
	[RunInstaller(true)]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Sets the account for all services in the process; under LocalSystem the null username
        /// and password go unused.
        /// </summary>
        private System.ServiceProcess.ServiceProcessInstaller serverProcessInstaller;
        private System.ServiceProcess.ServiceInstaller serverInstaller;
		public ProjectInstaller()
		{
			// This call is required by the Designer.
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.serverProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serverInstaller = new System.ServiceProcess.ServiceInstaller();
            
			// 
			// serverProcessInstaller
			// 
            this.serverProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serverProcessInstaller.Password = null;
            this.serverProcessInstaller.Username = null;
			// 
			// serverInstaller
			// 
            this.serverInstaller.Description = "ZDSoft网站生成系统Asp分布式应用主站服务";
            this.serverInstaller.DisplayName = "主站服务";
            this.serverInstaller.ServiceName = "calderoServer";
            this.serverInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serverProcessInstaller,
            this.serverInstaller});
		}
		#endregion
   }
}
