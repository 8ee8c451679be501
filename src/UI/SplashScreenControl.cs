using System;
using System.Windows;
using System.Windows.Forms;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Wizard.UI;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Tasks;
using log4net;

namespace DataONTAP.SystemSetup.UI
{
	internal class SplashScreenControl : UserControl
	{
		public virtual bool Running { get; set;}

		public SplashScreenControl()
		{
		}

		public virtual string Version
		{
			set
			{
			}
		}

		public virtual string Copyright
		{
			set
			{
			}
		}
	}
}
