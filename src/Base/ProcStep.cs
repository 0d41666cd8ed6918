using System.ComponentModel;
using System.Windows.Forms;


namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for ProcStep.
	/// </summary>
	public class ProcStep : System.Windows.Forms.UserControl
	{

		// --Class fields _______________________________________________________________
		private System.ComponentModel.Container components = null;

		
		// --EOF Class fields __________________________________________________________

		// --Constructor_______________________________________________________________
		public ProcStep()
		{
			// Only creates the components container; Dispose releases it when called with
			// disposing true.
			InitializeComponent();
		}

		
		// --EOF Constructor __________________________________________________________


		// --Others ___________________________________________________________________
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
