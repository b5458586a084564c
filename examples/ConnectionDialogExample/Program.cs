using System;
using System.Windows.Forms;
using TelbeRen.ValiFrame.Instruments;
using TelbeRen.ValiFrame.SerialBusProducts.IEEEOpenProduct;

namespace ConnectionDialogExample
{
    /// <summary>
    /// Shows the IEEEOpen connection dialog: ConnectionDialogExample.exe [noise generator address]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var frameGenerator = new IEEEOpenFrameGenerator(args.Length > 0 ? args[0] : "");
            Application.Run(new ConnectionDialog(frameGenerator));
        }
    }
}
