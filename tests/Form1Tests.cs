/*
 * Drives a live Form1 through its menus, dialogs and private controls, running the WinForms
 * message loop by hand, and checks the results. Helpers reach private fields by reflection, pump
 * events until a condition holds, and answer modal dialogs from a timer that ticks inside each
 * dialog's own loop. Tests that need the serial port first start a controller process behind a
 * pseudo-terminal linked as COM1, and kill it in finally so a failing assertion doesn't leave it
 * running. Layout files and the COM1 link live in the working directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using NineRays.Win.Widgets;
using TalonTelemetryDemo;
using Xunit;

public class Form1Tests
{
	// The form's parts are private, as the designer writes them, so the tests reach them by name.
	static T Get<T>(object o, string name)
	{
		// GetField with NonPublic finds private fields only on the exact type that declares them,
		// so the search climbs the base types one by one.
		for(Type t=o.GetType();t!=null;t=t.BaseType)
		{
			FieldInfo f=t.GetField(name,BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Instance);
			if(f!=null) return (T)f.GetValue(o);
		}
		throw new MissingFieldException(name);
	}

	static void Click(Form1 form, string item)
	{
		// PerformClick runs the item's Click handler synchronously, so a handler that shows a
		// modal dialog returns only after that dialog closes.
		Get<MenuItem>(form,item).PerformClick();
	}

	static Site1.Site1Control Site(Form1 form, int tab)
	{
		// Tab 0 is the base, so the first site is at index 1, and its control is read from the
		// page's Tag.
		return (Site1.Site1Control)Get<TabControl>(form,"tabControl1").TabPages[tab].Tag;
	}

	static void Pump(Func<bool> done)
	{
		// Polls every 10 ms and calls DoEvents, so timers, port ticks and painting still run on
		// this thread; the test fails after 8 seconds without the condition.
		for(Stopwatch watch=Stopwatch.StartNew();!done();Thread.Sleep(10))
		{
			Assert.True(watch.ElapsedMilliseconds<8000,"timed out");
			Application.DoEvents();
		}
	}

	// Clicks a menu item and answers, in order, the modal dialogs it opens, from inside their own
	// message loops; a dialog beyond the answers is cancelled and fails the test.
	static void ClickThenAnswer(Form1 form, string item, params Action<Form>[] answers)
	{
		// A dialog that has been answered stays in OpenForms until its loop closes it, so answered
		// dialogs are remembered and none is answered twice.
		List<Form> seen=new List<Form>();
		System.Windows.Forms.Timer timer=new System.Windows.Forms.Timer();
		timer.Interval=50;
		// A WinForms timer ticks on this thread even while a modal dialog runs its own message
		// loop, which is how answers reach dialogs opened by the click below.
		timer.Tick+=delegate
		{
			// Modal leaves Form1 itself out, and the newest unseen modal form is the dialog now
			// waiting.
			Form dialog=Application.OpenForms.Cast<Form>().LastOrDefault(f=>f.Modal && !seen.Contains(f));
			if(dialog==null) return;
			seen.Add(dialog);
			// Cancelling the extra dialog lets Click return, and the count it adds makes the
			// assertion below fail.
			if(seen.Count>answers.Length) dialog.DialogResult=DialogResult.Cancel;
			else answers[seen.Count-1](dialog);
		};
		timer.Start();
		Click(form,item);
		timer.Dispose();
		Assert.Equal(answers.Length,seen.Count);
	}

	static void AnswerFile(Form dialog, string path)
	{
		// The modal form behind a FileDialog keeps that FileDialog in its owner field; the file
		// name is typed into the dialog's box and its open/save button pressed, as a user would.
		FileDialog owner=Get<FileDialog>(dialog,"owner");
		Get<ComboBox>(owner,"fileNameComboBox").Text=path;
		Get<Button>(owner,"openSaveButton").PerformClick();
	}

	static Action<Form> AnswerMessage(List<string> messages)
	{
		// Records the box's text and closes it with OK, so one list collects every message a click
		// shows, in order.
		return dialog=>{ messages.Add(Get<string>(dialog,"msgbox_text")); dialog.DialogResult=DialogResult.OK; };
	}

	static void NameBase(Form1 form, string callsign)
	{
		ClickThenAnswer(form,"menuItemID",d=>{ Get<TextBox>(d,"textBoxCall").Text=callsign; d.DialogResult=DialogResult.OK; });
	}

	// Starts the stand-in controller, linked as COM1 in the working directory, where Mono opens
	// the port.
	static Process Controller(string sites, [CallerFilePath] string source="")
	{
		// A link left by an earlier run would let the wait below return before socat has made the
		// new one.
		File.Delete("COM1");
		string script=Path.Combine(Path.GetDirectoryName(source),"..","stubs","controller","controller.sh");
		// raw and echo=0 stop the terminal from altering or echoing what the form writes, so the
		// script gets each line as sent, CR included.
		ProcessStartInfo start=new ProcessStartInfo("socat","PTY,link=COM1,raw,echo=0 EXEC:\"bash "+script+"\"");
		start.UseShellExecute=false;
		start.EnvironmentVariables["VOLTS"]="13.5";
		start.EnvironmentVariables["DEGREES"]="91";
		// SITES lists the callsigns that get answers: with ONAIR set, the sites test expects ONAIR
		// to answer and GONE to go unanswered.
		if(sites!=null) start.EnvironmentVariables["SITES"]=sites;
		Process controller=Process.Start(start);
		// socat makes the link asynchronously, so the form must not open COM1 before it exists.
		Pump(()=>File.Exists("COM1"));
		return controller;
	}

	[Fact]
	public void Window_opens_with_its_widgets_in_place()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			Application.DoEvents();
			foreach(string name in new string[]{"thermometer","meterVoltmeter","digitalClock","ledStatus"})
			{
				Control widget=Get<Control>(form,name);
				Assert.True(widget.Visible,name);
				// Maps the widget's bounds through screen coordinates into the form's client area,
				// so a widget inside a tab page is checked against the whole form.
				Assert.True(form.ClientRectangle.Contains(form.RectangleToClient(widget.Parent.RectangleToScreen(widget.Bounds))),name);
			}
		}
	}

	[Fact]
	public void Hide_item_hides_a_widget_and_the_base_menu_brings_it_back()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			Control thermometer=Get<Control>(form,"thermometer");
			Click(form,"menuItemThermometerHide");
			Assert.False(thermometer.Visible);
			Assert.False(Get<MenuItem>(form,"menuItemThermometer").Checked);
			Click(form,"menuItemThermometer");
			Assert.True(thermometer.Visible);
			Assert.True(Get<MenuItem>(form,"menuItemThermometer").Checked);
		}
	}

	[Fact]
	public void Resize_moves_the_widgets_by_the_800x600_rule()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			form.Size=new Size(1000,750);
			Application.DoEvents();
			// Each widget has a home point on an 800x600 grid and sits at that point scaled by the
			// form's size, multiplying before dividing: at 1000x750 a home of (400,200) becomes
			// (500,250).
			Point home=Get<Point>(form,"meterVoltmeterHome");
			Assert.Equal(new Point(home.X*form.Width/800,home.Y*form.Height/600),Get<Control>(form,"meterVoltmeter").Location);
		}
	}

	[Fact]
	public void Move_drops_a_widget_where_the_mouse_leaves_it()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			Control meter=Get<Control>(form,"meterVoltmeter");
			TabPage page=Get<TabPage>(form,"tabPage1");
			// The context menu's source is set as showing it over the voltmeter would.
			typeof(ContextMenu).GetField("src_control",BindingFlags.NonPublic|BindingFlags.Instance).SetValue(Get<ContextMenu>(form,"contextMenuVoltmeter"),meter);
			// Move disables the widget, so the mouse events below go to the tab page, and the
			// click drops the widget there and enables it again.
			Click(form,"menuItemVoltmeterMove");
			// OnMouseMove and OnMouseDown are protected, so they are invoked by reflection to
			// raise the page's mouse events without a real pointer.
			typeof(Control).GetMethod("OnMouseMove",BindingFlags.NonPublic|BindingFlags.Instance).Invoke(page,new object[]{new MouseEventArgs(MouseButtons.None,0,300,200,0)});
			// Mono reports the click on the disabled widget in the widget's own coordinates.
			typeof(Control).GetMethod("OnMouseDown",BindingFlags.NonPublic|BindingFlags.Instance).Invoke(page,new object[]{new MouseEventArgs(MouseButtons.Left,1,0,0,0)});
			Assert.Equal(new Point(300,200),meter.Location);
			// The drop also stores a new home, scaled back to 800x600: on a 1000x750 form,
			// (300,200) becomes (240,160).
			Assert.Equal(new Point(300*800/form.Width,200*600/form.Height),Get<Point>(form,"meterVoltmeterHome"));
			Assert.True(meter.Enabled);
		}
	}

	[Fact]
	public void Base_online_polls_the_controller_and_answers_keyed_lines()
	{
		Process controller=Controller(null);
		try
		{
			using(Form1 form=new Form1())
			{
				form.Show();
				NameBase(form,"BASE1");
				// A short interval lets two polls arrive well within Pump's 8 seconds.
				Get<System.Windows.Forms.Timer>(form,"timer1").Interval=300;
				Click(form,"menuItemOnline");
				TextBox log=Get<TextBox>(form,"textBoxRS232");
				// A second VOLTAGE line shows that timer1 keeps the polls coming.
				Pump(()=>log.Text.Split('\n').Count(l=>l.StartsWith("VOLTAGE 13.5"))>=2);
				Assert.Equal(13.5f,Get<MyMeter>(form,"meterVoltmeter").Value);
				Assert.Equal(91f,Get<Thermometer>(form,"thermometer").Value);
				Assert.True(Get<ShapeLed>(form,"shapeLedDSR").Checked);
				Assert.True(Get<ShapeLed>(form,"shapeLedCTS").Checked);
				Assert.True(Get<ShapeLed>(form,"shapeLedRTS").Checked);

				TextBox keyInput=Get<TextBox>(form,"textBoxKeyInput");
				keyInput.Text="PING";
				// Enter arrives as a KeyPress of CR, and the test waits for the controller's OK
				// reply to appear in the log.
				typeof(Control).GetMethod("OnKeyPress",BindingFlags.NonPublic|BindingFlags.Instance).Invoke(keyInput,new object[]{new KeyPressEventArgs('\r')});
				Pump(()=>log.Text.Contains("OK PING\r\n"));

				Click(form,"menuItemOnline");
				Assert.False(Get<ShapeLed>(form,"shapeLedDSR").Checked);
				Assert.False(Get<MenuItem>(form,"menuItemOnline").Checked);
			}
		}
		finally
		{
			controller.Kill();
		}
	}

	[Fact]
	public void A_port_with_no_device_gives_an_error_and_the_base_stays_offline()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			NameBase(form,"BASE1");
			// No controller runs here and nothing is linked as COM2, so opening the port fails;
			// BaseTerm builds its port name from the index plus 1, and the message uses the same
			// number.
			Click(form,"menuItemCom2");
			List<string> messages=new List<string>();
			ClickThenAnswer(form,"menuItemOnline",AnswerMessage(messages));
			Assert.Equal(new string[]{"Commport 2 not available"},messages);
			Assert.False(Get<MenuItem>(form,"menuItemOnline").Checked);
			// An enabled port menu shows that the base stayed offline and a port can still be
			// chosen.
			Assert.True(Get<MenuItem>(form,"menuItemCommPort").Enabled);
		}
	}

	[Fact]
	public void A_reply_split_across_reads_is_taken_whole()
	{
		// The form is never shown: setting the buffer's text is enough for it to take the complete
		// lines at once.
		using(Form1 form=new Form1())
		{
			TextBox buffer=Get<TextBox>(form,"textBoxReceiveBuffer");
			// Whole lines up to the last CR LF are taken and removed; the partial VOLT waits in
			// the buffer, so its reading is parsed only once the line is complete.
			buffer.Text+="TEMPERAT 80\r\nVOLT";
			Assert.Equal(80f,Get<Thermometer>(form,"thermometer").Value);
			Assert.Equal("VOLT",buffer.Text);
			buffer.Text+="AGE 12.5\r\n";
			Assert.Equal(12.5f,Get<MyMeter>(form,"meterVoltmeter").Value);
			Assert.Equal("TEMPERAT 80\r\nVOLTAGE 12.5\r\n",Get<TextBox>(form,"textBoxRS232").Text);
		}
	}

	[Fact]
	public void A_full_log_drops_its_first_line_and_leaves_the_clipboard_alone()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			TextBox log=Get<TextBox>(form,"textBoxRS232");
			// Seeding the clipboard shows whether trimming the log touched it.
			Clipboard.SetText("mine");
			string line="VOLTAGE 12.5\r\n";
			// Each line is 14 characters, so the filler leaves the log between 1000 and 1013
			// characters short of MaxLength, and the one appended line must be enough to push OLD
			// out.
			log.Text="OLD\r\n"+string.Concat(Enumerable.Repeat(line,(log.MaxLength-1005)/line.Length));
			Get<TextBox>(form,"textBoxReceiveBuffer").Text+=line;
			// Only the first line goes: the log holds the filler plus the new line.
			Assert.Equal(string.Concat(Enumerable.Repeat(line,(log.MaxLength-1005)/line.Length+1)),log.Text);
			Assert.Equal("mine",Clipboard.GetText());
		}
	}

	[Fact]
	public void Sites_go_online_with_the_base_and_answer_or_turn_red()
	{
		Process controller=Controller("ONAIR");
		try
		{
			using(Form1 form=new Form1())
			{
				form.Show();
				NameBase(form,"BASE1");
				for(int i=0;i<3;i++) Click(form,"menuItemAdd");
				Site1.Site1Control onAir=Site(form,1), offAir=Site(form,2), unnamed=Site(form,3);
				onAir.Callsign="ONAIR";
				onAir.Remote="R1";
				offAir.Callsign="GONE";
				// At 200 ms, the unanswered site goes from 1 when it comes online to 2 at the
				// first tick and 3 at the second.
				offAir.UpdateInterval=200;
				Get<CheckBox>(onAir,"checkBoxOutput1").Checked=true;

				Click(form,"menuItemOnline");
				Led led=Get<Led>(form,"ledStatus");
				// Right after going online no site has missed an answer yet, so the status LED is
				// light green.
				Assert.Equal(Color.LightGreen,led.ActiveLedColor);
				TextBox log=Get<TextBox>(form,"textBoxRS232");
				// The log line holds the callsign, a colon, the remote and the Outputs string,
				// output 1 first, so output 1 alone gives ONAIR:R1 1000.
				Pump(()=>log.Text.Contains("ONAIR:R1 1000\r\n"));
				Assert.Equal(1,onAir.Status);
				Pump(()=>offAir.Status==3);
				// A site's status also sets its tab's image index, and a site at 3 turns the
				// status LED red.
				Assert.Equal(3,offAir.Parent is TabPage ? ((TabPage)offAir.Parent).ImageIndex : -1);
				Assert.Equal(Color.Red,led.ActiveLedColor);
				// The site with no callsign never comes online, so it stays at 0.
				Assert.Equal(0,unnamed.Status);

				Get<CheckBox>(onAir,"checkBoxOutput2").Checked=true;
				// Ticking output 2 sends at once, well before the 10 second tick, and the line
				// reads 1100.
				Pump(()=>log.Text.Contains("ONAIR:R1 1100\r\n"));
			}
		}
		finally
		{
			controller.Kill();
		}
	}

	[Fact]
	public void Delete_removes_the_selected_site()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			Click(form,"menuItemAdd");
			Click(form,"menuItemAdd");
			TabControl tabs=Get<TabControl>(form,"tabControl1");
			tabs.SelectedIndex=1;
			Click(form,"menuItemDelete");
			// The remaining tabs keep their own names, so the site left after the delete is still
			// Site 2.
			Assert.Equal(new string[]{"Base","Site 2"},tabs.TabPages.Cast<TabPage>().Select(p=>p.Text));
		}
	}

	[Fact]
	public void Base_ID_names_the_tab_and_enables_online_only_with_a_callsign()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			MenuItem online=Get<MenuItem>(form,"menuItemOnline");
			TabPage page=Get<TabPage>(form,"tabPage1");
			ClickThenAnswer(form,"menuItemID",d=>{ Get<TextBox>(d,"textBoxName").Text="Home"; d.DialogResult=DialogResult.OK; });
			Assert.Equal("Home",page.Text);
			Assert.False(online.Enabled);
			ClickThenAnswer(form,"menuItemID",d=>{ Get<TextBox>(d,"textBoxName").Text="Away"; Get<TextBox>(d,"textBoxCall").Text="BASE1"; d.DialogResult=DialogResult.Cancel; });
			// Cancel discards both boxes, so neither the name nor the callsign is applied.
			Assert.Equal("Home",page.Text);
			Assert.False(online.Enabled);
			NameBase(form,"BASE1");
			Assert.True(online.Enabled);
		}
	}

	[Fact]
	public void Site_ID_sets_its_identity_and_an_unchecked_via_clears_the_path()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			Click(form,"menuItemAdd");
			Get<TabControl>(form,"tabControl1").SelectedIndex=1;
			ClickThenAnswer(form,"menuItemID",d=>
			{
				Get<TextBox>(d,"textBoxName").Text="North";
				Get<TextBox>(d,"textBoxCall").Text="N1";
				Get<CheckBox>(d,"checkBoxVia").Checked=true;
				Get<TextBox>(d,"textBoxVia").Text="RPT";
				Get<TextBox>(d,"textBoxPassword").Text="pw";
				Get<TextBox>(d,"textBoxRemote").Text="R7";
				d.DialogResult=DialogResult.OK;
			});
			Site1.Site1Control site=Site(form,1);
			Assert.Equal(new string[]{"North","N1","RPT","pw","R7"},new string[]{site.Parent.Text,site.Callsign,site.Vias,site.Password,site.Remote});
			// Unticking via in the reopened dialog empties the path, and OK stores that empty path
			// in Vias.
			ClickThenAnswer(form,"menuItemID",d=>{ Get<CheckBox>(d,"checkBoxVia").Checked=false; d.DialogResult=DialogResult.OK; });
			Assert.Equal("",site.Vias);
		}
	}

	[Fact]
	public void Update_timer_sets_the_base_and_site_intervals_in_seconds()
	{
		using(Form1 form=new Form1())
		{
			form.Show();
			System.Windows.Forms.Timer timer=Get<System.Windows.Forms.Timer>(form,"timer1");
			decimal shown=0;
			ClickThenAnswer(form,"menuItemUpdateTimer",d=>{ NumericUpDown n=Get<NumericUpDown>(d,"numericUpDownUpdateTimer"); shown=n.Value; n.Value=25; d.DialogResult=DialogResult.OK; });
			Assert.Equal(10m,shown);
			Assert.Equal(25000,timer.Interval);
			ClickThenAnswer(form,"menuItemUpdateTimer",d=>{ Get<NumericUpDown>(d,"numericUpDownUpdateTimer").Value=3; d.DialogResult=DialogResult.Cancel; });
			Assert.Equal(25000,timer.Interval);
			Click(form,"menuItemAdd");
			// With a site's tab selected, the dialog sets that site's interval and not the base
			// timer's.
			Get<TabControl>(form,"tabControl1").SelectedIndex=1;
			ClickThenAnswer(form,"menuItemUpdateTimer",d=>{ Get<NumericUpDown>(d,"numericUpDownUpdateTimer").Value=5; d.DialogResult=DialogResult.OK; });
			Assert.Equal(5000,Site(form,1).UpdateInterval);
		}
	}

	[Fact]
	public void Save_and_load_bring_back_the_layout_and_its_sites()
	{
		string path=Path.GetFullPath("layout.txt");
		File.Delete(path);
		using(Form1 form=new Form1())
		{
			form.Show();
			NameBase(form,"BASE1");
			Click(form,"menuItemThermometerHide");
			typeof(Form1).GetField("meterVoltmeterHome",BindingFlags.NonPublic|BindingFlags.Instance).SetValue(form,new Point(100,200));
			Get<System.Windows.Forms.Timer>(form,"timer1").Interval=25000;
			Click(form,"menuItemCom3");
			Click(form,"menuItemAdd");
			Click(form,"menuItemAdd");
			Site1.Site1Control north=Site(form,1);
			north.Callsign="N1";
			north.Vias="RPT";
			north.Password="pw";
			north.Remote="R7";
			north.UpdateInterval=5000;
			Site(form,2).Callsign="S2";
			ClickThenAnswer(form,"menuItemSave",d=>AnswerFile(d,path));
		}
		// A fresh form starts from its defaults, so everything asserted after the load came from
		// the file.
		using(Form1 form=new Form1())
		{
			form.Show();
			ClickThenAnswer(form,"menuItemLoad",d=>AnswerFile(d,path));
			// The base's callsign comes back as the base tab's Name.
			Assert.Equal("BASE1",Get<TabPage>(form,"tabPage1").Name);
			Assert.False(Get<Control>(form,"thermometer").Visible);
			Assert.False(Get<MenuItem>(form,"menuItemThermometer").Checked);
			Assert.True(Get<Control>(form,"digitalClock").Visible);
			Assert.Equal(new Point(100,200),Get<Point>(form,"meterVoltmeterHome"));
			Assert.Equal(25000,Get<System.Windows.Forms.Timer>(form,"timer1").Interval);
			Assert.True(Get<MenuItem>(form,"menuItemCom3").Checked);
			Assert.Equal(new string[]{"Base","Site 1","Site 2"},Get<TabControl>(form,"tabControl1").TabPages.Cast<TabPage>().Select(p=>p.Text));
			Site1.Site1Control north=Site(form,1);
			Assert.Equal(new object[]{"N1","RPT","pw","R7",5000},new object[]{north.Callsign,north.Vias,north.Password,north.Remote,north.UpdateInterval});
			Assert.Equal("S2",Site(form,2).Callsign);
		}
	}

	[Fact]
	public void Load_rejects_a_wrong_header_or_shown_flag()
	{
		File.WriteAllText("header.txt","Some Other Data\n");
		// The header is valid, but the Thermometer line ends in Yes where the shown flag goes.
		File.WriteAllText("flag.txt","Talon Telemetry Configuration Data Version 1.0\nBase\nB\n0\nTimer 10000\nThermometer 632 8 Yes\n");
		using(Form1 form=new Form1())
		{
			form.Show();
			List<string> messages=new List<string>();
			// Each load shows its file dialog and then one message box, and both are answered in
			// that order.
			ClickThenAnswer(form,"menuItemLoad",d=>AnswerFile(d,Path.GetFullPath("header.txt")),AnswerMessage(messages));
			ClickThenAnswer(form,"menuItemLoad",d=>AnswerFile(d,Path.GetFullPath("flag.txt")),AnswerMessage(messages));
			Assert.Equal(new string[]{"Invalid File Format","Invalid File Format"},messages);
			// A rejected file is let go, so it can be opened for writing again.
			File.Open("header.txt",FileMode.Open,FileAccess.ReadWrite,FileShare.None).Dispose();
			File.Open("flag.txt",FileMode.Open,FileAccess.ReadWrite,FileShare.None).Dispose();
		}
	}
}
