// Stand-in for the NineRays.Win.Widgets gauge library, which can't be had here: only the members
// the program sets or reads, each control painting itself plainly from them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NineRays.Win.Widgets
{
	public enum BevelStyle { Flat, Lowered, Raised }

	public class Bevel
	{
		public BevelStyle Style;
		public bool InnerBorder;
		public bool OutterBorder=true;
	}

	public class Digits
	{
		public Color ActiveColor=Color.Black;
		public Color InactiveColor=SystemColors.Control;
		public int DigitHeight=48, DigitWidth=24, DigitSpace=6, SegmentSpace, SegmentThickness=4;
	}

	/// <summary>
	/// What every gauge shares: its bevel, drawn around the edge, and flicker-free painting.
	/// </summary>
	public class Widget : Control
	{
		Bevel bevel=new Bevel();

		public Widget()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint|ControlStyles.OptimizedDoubleBuffer|ControlStyles.UserPaint|ControlStyles.ResizeRedraw,true);
		}

		public Bevel Bevel { get { return bevel; } }

		protected override void OnPaint(PaintEventArgs e)
		{
			// Border3DStyle's flags are 1 raised outer, 2 sunken outer, 4 raised inner, 8 sunken inner.
			bool raised=bevel.Style==BevelStyle.Raised;
			int style=(bevel.OutterBorder?(raised?1:2):0)|(bevel.InnerBorder?(raised?4:8):0);
			if(bevel.Style!=BevelStyle.Flat && style!=0)
				ControlPaint.DrawBorder3D(e.Graphics,ClientRectangle,(Border3DStyle)style);
		}
	}

	public class Thermometer : Widget
	{
		float value;
		public int Minimum, Maximum=100, LargeTickFrequency=10, SmallTickFrequency=5;

		public float Value { get { return value; } set { this.value=value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// A red column over the bulb, up to Value on the Minimum..Maximum scale at its right.
			Graphics g=e.Graphics;
			int top=12, bottom=Height-28, x=Width/2-12;
			Func<float,int> y=v=>bottom-(int)((Math.Max(Minimum,Math.Min(Maximum,v))-Minimum)*(bottom-top)/(Maximum-Minimum));
			g.FillEllipse(Brushes.Red,x-6,bottom-2,20,20);
			g.FillRectangle(Brushes.Red,x,y(value),8,bottom-y(value));
			g.DrawRectangle(Pens.Black,x,top,8,bottom-top);
			for(int t=Minimum;t<=Maximum;t+=SmallTickFrequency)
			{
				bool large=(t-Minimum)%LargeTickFrequency==0;
				g.DrawLine(Pens.Black,x+10,y(t),x+(large?18:14),y(t));
				if(large) g.DrawString(t.ToString(),Font,Brushes.Black,x+20,y(t)-6);
			}
		}
	}

	public class MyMeter : Widget
	{
		float value;
		public float Increment=1, ScaledMaximum=100;
		public int ScalePrecision, SmallTicks;

		public float Value { get { return value; } set { this.value=value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// A needle over a half circle from 0 to ScaledMaximum: a long tick each Increment with
			// SmallTicks short ones between, the ends labelled inside, Text and the reading below.
			Graphics g=e.Graphics;
			float cx=Width/2f, cy=Height-20, r=Math.Min(cx,cy)-6;
			int n=(int)(ScaledMaximum/Increment)*(SmallTicks+1);
			for(int i=0;i<=n;i++)
			{
				double a=Math.PI*i/n;
				float inner=r-(i%(SmallTicks+1)==0?8:4);
				g.DrawLine(Pens.Black,cx-(float)Math.Cos(a)*inner,cy-(float)Math.Sin(a)*inner,cx-(float)Math.Cos(a)*r,cy-(float)Math.Sin(a)*r);
			}
			double needle=Math.PI*Math.Max(0,Math.Min(ScaledMaximum,value))/ScaledMaximum;
			g.DrawLine(Pens.Red,cx,cy,cx-(float)Math.Cos(needle)*(r-2),cy-(float)Math.Sin(needle)*(r-2));
			string format="F"+ScalePrecision, reading=Text+" "+value;
			g.DrawString(0f.ToString(format),Font,Brushes.Black,cx-r+8,cy-Font.Height);
			g.DrawString(ScaledMaximum.ToString(format),Font,Brushes.Black,cx+r-8-g.MeasureString(ScaledMaximum.ToString(format),Font).Width,cy-Font.Height);
			g.DrawString(reading,Font,Brushes.Black,cx-g.MeasureString(reading,Font).Width/2,cy+2);
		}
	}

	public class DigitalClock : Widget
	{
		// Lit segments a to g (bits 0 to 6) of each decimal digit.
		static readonly int[] segments={0x3F,0x06,0x5B,0x4F,0x66,0x6D,0x7D,0x07,0x7F,0x6F};
		Digits digits=new Digits();
		Timer timer=new Timer();

		public DigitalClock()
		{
			timer.Interval=1000;
			timer.Tick+=delegate { Invalidate(); };
			timer.Start();
		}

		public Digits Digits { get { return digits; } }

		protected override void Dispose(bool disposing)
		{
			if(disposing) timer.Dispose();
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The time of day as HH:MM:SS in seven-segment digits, centred.
			Digits d=digits;
			int w=d.DigitWidth, h=d.DigitHeight, half=h/2, t=d.SegmentThickness, s=d.SegmentSpace;
			int x=(Width-6*(w+d.DigitSpace)-2*(t+d.DigitSpace)+d.DigitSpace)/2, y=(Height-h)/2;
			string time=DateTime.Now.ToString("HHmmss");
			using(Brush on=new SolidBrush(d.ActiveColor), off=new SolidBrush(d.InactiveColor))
			{
				for(int i=0;i<6;i++)
				{
					Rectangle[] rects={new Rectangle(x+s,y,w-2*s,t),new Rectangle(x+w-t,y+s,t,half-2*s),new Rectangle(x+w-t,y+half+s,t,half-2*s),
						new Rectangle(x+s,y+h-t,w-2*s,t),new Rectangle(x,y+half+s,t,half-2*s),new Rectangle(x,y+s,t,half-2*s),new Rectangle(x+s,y+half-t/2,w-2*s,t)};
					for(int segment=0;segment<7;segment++)
						e.Graphics.FillRectangle((segments[time[i]-'0']>>segment&1)!=0?on:off,rects[segment]);
					x+=w+d.DigitSpace;
					if(i==1 || i==3)
					{
						e.Graphics.FillRectangle(on,x,y+h/3,t,t);
						e.Graphics.FillRectangle(on,x,y+2*h/3,t,t);
						x+=t+d.DigitSpace;
					}
				}
			}
		}
	}

	public class Led : Widget
	{
		bool isChecked;
		public Color ActiveLedColor=Color.Lime, InactiveLedColor=Color.DarkGreen;

		public bool Checked { get { return isChecked; } set { isChecked=value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The lamp at the left in the active or inactive colour by Checked, and the text beside
			// it where there is room.
			int size=Math.Min(Width,Height)-8;
			using(Brush lamp=new SolidBrush(isChecked?ActiveLedColor:InactiveLedColor))
				e.Graphics.FillEllipse(lamp,4,(Height-size)/2,size,size);
			if(Width>2*Height)
				e.Graphics.DrawString(Text,Font,Brushes.Black,size+8,(Height-Font.Height)/2);
		}
	}

	public class ShapeLed : Led
	{
	}
}
