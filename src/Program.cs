/*
 * Starts the program: initializes the HR service, loads the ARX periods while a progress window
 * shows, then runs the main form on that service until it closes.
 */
using System;
using System.Windows.Forms;

namespace Employees
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            HRApplicationService service = new HRApplicationService();
            service.Initialize();
            NEW_EMP.ARX.Period.Load(new Utils.UI.ProgressForm());
            Application.Run(new MainForm(service));
        }
    }
}
