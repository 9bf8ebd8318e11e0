using System;
using System.Windows.Forms;

namespace FenreVan
{
  static class Program
  {
    /// <summary>
    /// The main entry point of FenreVan.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());
    }
  }
}
