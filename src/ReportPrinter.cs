/*
 * Prints a report through a PrintDocument, keeping fonts, a title, header and row lists, text
 * lines and paging counters as state. Print calls PrintDocument.Print, which raises BeginPrint and
 * then raises PrintPage again for as long as the PrintPage handler leaves HasMorePages true.
 * DrawSection1 to DrawSection10 call DrawSection with fixed keys, and the other members pass their
 * arguments in an object array to RuntimeBridge.bcd. Members with ref parameters copy the value
 * into the array and copy that slot back in finally, so the caller sees the result even when the
 * call throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

internal sealed partial class ReportPrinter
{
	private readonly Font _titleFont;

	private readonly Font _textFont;

	private StringFormat _stringFormat;

	private PrintDocument _printDocument;

	/// <summary>
	/// These are fields rather than locals, so a value stored here survives between the separate
	/// PrintPage calls of one job.
	/// </summary>
	private int _pageNumber;

	private bool _hasMorePages;

	private int _rowIndex;

	private int _columnIndex;

	private string _title;

	private ArrayList _headers;

	private ArrayList _rows;

	private List<string> _lines;

	/// <summary>
	/// _titleFont and _textFont are readonly, and C# allows passing readonly fields by ref only
	/// inside a constructor, so InitializeFields can be called only from here.
	/// </summary>
	public ReportPrinter()
	{
		InitializeFields(ref _titleFont, ref _textFont, ref _printDocument, ref _title, ref _headers, ref _rows, ref _lines);
		Initialize();
	}

	public void Print()
	{
		_printDocument.Print();
	}

	private void BuildReport()
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "qCT.b\\$riU", new object[] { this });
	}

	public void ResetPages()
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "M^c*D\\$riU", new object[] { this });
	}

	public void ClearCache()
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "*\\\"P,\\$riU", new object[] { this });
	}

	private void HandleBeginPrint(object sender, PrintEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "FqqHp\\$riU", new object[] { this, sender, e });
	}

	private void HandlePrintPage(object sender, PrintPageEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), ">8+HS\\$riU", new object[] { this, sender, e });
	}

	/// <summary>
	/// Rectangle is a struct, so boxing it into args copies it. Changes made by the call reach the
	/// ref parameter only through the write-back from args[1], the slot after this.
	/// </summary>
	private void AdjustRectangle(ref Rectangle rectangle, int subtrahend, int minuend, int width, int height)
	{
		object[] args = new object[] { this, rectangle, subtrahend, minuend, width, height };
		try
		{
			RuntimeBridge.me().bcd(RuntimeBridge.mf(), "T,tGM\\$riU", args);
		}
		finally
		{
			rectangle = (Rectangle)args[1];
		}
	}

	/// <summary>
	/// The RectangleF also sits at args[1] and is copied back in finally; text, font, the int
	/// bounds and e travel one way only.
	/// </summary>
	private void MeasureText(ref RectangleF rectangle, string text, Font font, int x, int y, int minimumHeight, int maximumHeight, PrintPageEventArgs e)
	{
		object[] args = new object[] { this, rectangle, text, font, x, y, minimumHeight, maximumHeight, e };
		try
		{
			RuntimeBridge.me().bcd(RuntimeBridge.mf(), "<O0*C\\$riU", args);
		}
		finally
		{
			rectangle = (RectangleF)args[1];
		}
	}

	private void DrawHeader(PrintPageEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "GIt>n\\$riU", new object[] { this, e });
	}

	private void DrawFooter(PrintPageEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "-_\\#Y\\$riU", new object[] { this, e });
	}

	private void DrawPageNumber(PrintPageEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "cE=Xc\\$riU", new object[] { this, e });
	}

	private void DrawTitle(ref int textY, PrintPageEventArgs e)
	{
		object[] args = new object[] { this, textY, e };
		try
		{
			RuntimeBridge.me().bcd(RuntimeBridge.mf(), "5H;3%\\$riU", args);
		}
		finally
		{
			textY = (int)args[1];
		}
	}

	/// <summary>
	/// textY is passed by value here, so unlike DrawTitle and DrawSection, any change the call
	/// makes never reaches the caller.
	/// </summary>
	private void DrawSeparator(int textY, PrintPageEventArgs e)
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "qOb7+\\$riU", new object[] { this, textY, e });
	}

	/// <summary>
	/// The ten wrappers differ only in the key they pass and all forward textY by ref. A caller
	/// running DrawSection1 and then DrawSection2 on one variable sees the second start where the
	/// first left it.
	/// </summary>
	private void DrawSection1(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("%@su;\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection2(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("(7;S?\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection3(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("\\:qE$\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection4(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("14m!E\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection5(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("5_->Q\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection6(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("%ZRs,\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection7(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("IYtVD\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection8(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("C\\P<I\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection9(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("7J+'u\\$riU", ref textY, lineHeight, e);
	}

	private void DrawSection10(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		DrawSection("^[S_A\\$riU", ref textY, lineHeight, e);
	}

	/// <summary>
	/// For example, a caller passing textY 100 gets back whatever int the call stored in args[1],
	/// or 100 if nothing replaced it.
	/// </summary>
	private void DrawSection(string key, ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		object[] args = new object[] { this, textY, lineHeight, e };
		try
		{
			RuntimeBridge.me().bcd(RuntimeBridge.mf(), key, args);
		}
		finally
		{
			textY = (int)args[1];
		}
	}

	/// <summary>
	/// Being static, the array holds no receiver, so the seven values start at args[0], and the
	/// casts in finally must follow the same order as the array.
	/// </summary>
	private static void InitializeFields(ref Font titleFont, ref Font textFont, ref PrintDocument printDocument, ref string title, ref ArrayList headers, ref ArrayList rows, ref List<string> lines)
	{
		object[] args = new object[] { titleFont, textFont, printDocument, title, headers, rows, lines };
		try
		{
			RuntimeBridge.me().bcd(RuntimeBridge.mf(), "i6^Wf\\$riU", args);
		}
		finally
		{
			titleFont = (Font)args[0];
			textFont = (Font)args[1];
			printDocument = (PrintDocument)args[2];
			title = (string)args[3];
			headers = (ArrayList)args[4];
			rows = (ArrayList)args[5];
			lines = (List<string>)args[6];
		}
	}

	private void Initialize()
	{
		RuntimeBridge.me().bcd(RuntimeBridge.mf(), "@5#'u\\$riU", new object[] { this });
	}
}
