using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace TalonTelemetryDemo
{
	/// <summary>
	/// The serial link to the base controller: 9600 8N1 on COM1 to COM4, lines out ending in CR,
	/// received text appended to tb and the port's lines shown on the three LEDs.
	/// </summary>
	public class BaseTerm
	{
		public TextBox tb;
		public NineRays.Win.Widgets.ShapeLed ledRTS;
		public NineRays.Win.Widgets.ShapeLed ledCTS;
		public NineRays.Win.Widgets.ShapeLed ledDSR;
		SerialPort port;
		// The port is read and its lines shown on a form timer rather than on SerialPort's events,
		// which Mono does not raise; this also keeps tb and the LEDs on the UI thread.
		Timer timer=new Timer();

		public void Initialize(int comport)
		{
			port=new SerialPort("COM"+(comport+1),9600,Parity.None,8,StopBits.One);
			port.DtrEnable=true;
			port.RtsEnable=true;
			port.Open();
			timer.Interval=100;
			timer.Tick+=new EventHandler(timer_Tick);
			// One tick by hand lights the LEDs before Form1's first poll looks at DSR.
			timer_Tick(this,EventArgs.Empty);
			timer.Start();
		}

		public void SendHostLine(string text)
		{
			port.Write(text+"\r");
		}

		public void Close()
		{
			timer.Dispose();
			if(port!=null)
				port.Close();
			// Dark LEDs stop Form1 sending through a closed terminal.
			ledRTS.Checked=false;
			ledCTS.Checked=false;
			ledDSR.Checked=false;
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			ledRTS.Checked=port.RtsEnable;
			ledCTS.Checked=port.CtsHolding;
			ledDSR.Checked=port.DsrHolding;
			if(port.BytesToRead>0)
				tb.Text+=port.ReadExisting();
		}
	}
}
