/*
 * Prints the saved clone settings. On BeginPrint it clears its lists, reads settings.dat through
 * XorStream into a header row and data rows, and resets the page state. Each PrintPage then draws
 * the file path above the margin, the title, and ten label and value lines under a separator for
 * every clone that fits. It finishes each page with the date and page number below the margin.
 * _rowIndex and _pageNumber carry over between pages, and HasMorePages stays true while clones
 * remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

internal sealed partial class ReportPrinter
{
	[Body("i6^Wf\\$riU")]
	private static void InitializeFieldsBody(ref Font titleFont, ref Font textFont, ref PrintDocument printDocument, ref string title, ref ArrayList headers, ref ArrayList rows, ref List<string> lines)
	{
		// The sizes are divided by 0.72 because HandlePrintPage scales by 0.72: 14 / 0.72, about
		// 19.4, prints as 14 point, and the text font prints as 10 point.
		titleFont = new Font(FontFamily.GenericSansSerif, 14F / 0.72F, FontStyle.Bold);
		textFont = new Font(FontFamily.GenericSansSerif, 10F / 0.72F);
		printDocument = new PrintDocument();
		title = "Clone settings";
		headers = new ArrayList();
		rows = new ArrayList();
		lines = new List<string>();
	}

	[Body("@5#'u\\$riU")]
	private void InitializeBody()
	{
		_stringFormat = new StringFormat();
		_printDocument.BeginPrint += HandleBeginPrint;
		_printDocument.PrintPage += HandlePrintPage;
	}

	[Body("FqqHp\\$riU")]
	private void HandleBeginPrintBody(object sender, PrintEventArgs e)
	{
		// The report is rebuilt on each print, so a second print shows the file as it is at that
		// time.
		ClearCache();
		BuildReport();
		ResetPages();
	}

	[Body("*\\\"P,\\$riU")]
	private void ClearCacheBody()
	{
		_headers.Clear();
		_rows.Clear();
		_lines.Clear();
	}

	[Body("M^c*D\\$riU")]
	private void ResetPagesBody()
	{
		_pageNumber = 1;
		_rowIndex = 0;
		_hasMorePages = false;
	}

	[Body("qCT.b\\$riU")]
	private void BuildReportBody()
	{
		using (FileStream file = File.OpenRead(ConfigurationForm.SettingsPath))
		using (StreamReader reader = new StreamReader(new XorStream(file, ConfigurationForm.SettingsKey)))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				_lines.Add(line);
			}
		}
		// The first line is the header line, so the file must hold at least that one line.
		_headers.AddRange(_lines[0].Split('\t'));
		for (int i = 1; i < _lines.Count; i++)
		{
			_rows.Add(_lines[i].Split('\t'));
		}
	}

	[Body(">8+HS\\$riU")]
	private void HandlePrintPageBody(object sender, PrintPageEventArgs e)
	{
		// Mono places text in points whatever the page unit: points scaled to hundredths of an inch,
		// the unit of the page's bounds, draw text and lines alike (the fonts are sized for that scale).
		e.Graphics.PageUnit = GraphicsUnit.Point;
		e.Graphics.ScaleTransform(0.72F, 0.72F);
		// The height is measured with this page's Graphics so it is in that Graphics' scaled
		// units.
		int lineHeight = (int)Math.Ceiling(_textFont.GetHeight(e.Graphics));
		int textY = e.MarginBounds.Top;
		DrawHeader(e);
		DrawTitle(ref textY, e);
		DrawSeparator(textY + lineHeight / 4, e);
		textY += lineHeight / 2;
		// A clone takes ten lines plus a half-line separator, so 11 lines of room are required.
		// With lineHeight 20 and a bottom margin of 1000, a clone starts only while textY is 780
		// or less.
		while (_rowIndex < _rows.Count && textY + 11 * lineHeight <= e.MarginBounds.Bottom)
		{
			DrawSection1(ref textY, lineHeight, e);
			DrawSection2(ref textY, lineHeight, e);
			DrawSection3(ref textY, lineHeight, e);
			DrawSection4(ref textY, lineHeight, e);
			DrawSection5(ref textY, lineHeight, e);
			DrawSection6(ref textY, lineHeight, e);
			DrawSection7(ref textY, lineHeight, e);
			DrawSection8(ref textY, lineHeight, e);
			DrawSection9(ref textY, lineHeight, e);
			DrawSection10(ref textY, lineHeight, e);
			DrawSeparator(textY + lineHeight / 4, e);
			textY += lineHeight / 2;
			_rowIndex++;
		}
		DrawFooter(e);
		DrawPageNumber(e);
		_pageNumber++;
		// The next page starts at the first clone not yet drawn.
		_hasMorePages = _rowIndex < _rows.Count;
		e.HasMorePages = _hasMorePages;
	}

	[Body("T,tGM\\$riU")]
	private void AdjustRectangleBody(ref Rectangle rectangle, int subtrahend, int minuend, int width, int height)
	{
		// X is kept and the top is set to minuend - subtrahend.
		rectangle = new Rectangle(rectangle.X, minuend - subtrahend, width, height);
	}

	[Body("<O0*C\\$riU")]
	private void MeasureTextBody(ref RectangleF rectangle, string text, Font font, int x, int y, int minimumHeight, int maximumHeight, PrintPageEventArgs e)
	{
		SizeF size = e.Graphics.MeasureString(text, font, e.MarginBounds.Right - x, _stringFormat);
		// The height is the measured wrapped height held between the two limits, and the width
		// runs to the right margin.
		rectangle = new RectangleF(x, y, e.MarginBounds.Right - x, Math.Min(Math.Max(size.Height, minimumHeight), maximumHeight));
	}

	[Body("GIt>n\\$riU")]
	private void DrawHeaderBody(PrintPageEventArgs e)
	{
		Rectangle band = e.MarginBounds;
		// This is one text line ending at the top margin, just above the printed area.
		AdjustRectangle(ref band, _textFont.Height, band.Top, band.Width, _textFont.Height);
		e.Graphics.DrawString(ConfigurationForm.SettingsPath, _textFont, Brushes.Black, band, _stringFormat);
	}

	[Body("-_\\#Y\\$riU")]
	private void DrawFooterBody(PrintPageEventArgs e)
	{
		Rectangle band = e.MarginBounds;
		// This is one text line starting at the bottom margin; the page number shares it,
		// right-aligned.
		AdjustRectangle(ref band, 0, band.Bottom, band.Width, _textFont.Height);
		e.Graphics.DrawString("Printed " + DateTime.Now, _textFont, Brushes.Black, band, _stringFormat);
	}

	[Body("cE=Xc\\$riU")]
	private void DrawPageNumberBody(PrintPageEventArgs e)
	{
		Rectangle band = e.MarginBounds;
		AdjustRectangle(ref band, 0, band.Bottom, band.Width, _textFont.Height);
		// A copy is used so the shared format keeps its own alignment.
		using (StringFormat format = new StringFormat(_stringFormat))
		{
			format.Alignment = StringAlignment.Far;
			e.Graphics.DrawString("Page " + _pageNumber, _textFont, Brushes.Black, band, format);
		}
	}

	[Body("5H;3%\\$riU")]
	private void DrawTitleBody(ref int textY, PrintPageEventArgs e)
	{
		RectangleF rectangle = RectangleF.Empty;
		// The title is between one and three title-font lines high.
		MeasureText(ref rectangle, _title, _titleFont, e.MarginBounds.Left, textY, _titleFont.Height, 3 * _titleFont.Height, e);
		e.Graphics.DrawString(_title, _titleFont, Brushes.Black, rectangle, _stringFormat);
		// The height is rounded up so the next line cannot overlap the title.
		textY += (int)Math.Ceiling(rectangle.Height);
	}

	[Body("qOb7+\\$riU")]
	private void DrawSeparatorBody(int textY, PrintPageEventArgs e)
	{
		e.Graphics.DrawLine(Pens.Black, e.MarginBounds.Left, textY, e.MarginBounds.Right, textY);
	}

	[Body("%@su;\\$riU")]
	private void DrawSection1Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		// Sections 1 to 10 set columns 0 to 9 in turn, so the report lists values in grid column
		// order.
		_columnIndex = 0;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("(7;S?\\$riU")]
	private void DrawSection2Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 1;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("\\:qE$\\$riU")]
	private void DrawSection3Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 2;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("14m!E\\$riU")]
	private void DrawSection4Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 3;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("5_->Q\\$riU")]
	private void DrawSection5Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 4;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("%ZRs,\\$riU")]
	private void DrawSection6Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 5;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("IYtVD\\$riU")]
	private void DrawSection7Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 6;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("C\\P<I\\$riU")]
	private void DrawSection8Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 7;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("7J+'u\\$riU")]
	private void DrawSection9Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 8;
		DrawColumn(ref textY, lineHeight, e);
	}

	[Body("^[S_A\\$riU")]
	private void DrawSection10Body(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		_columnIndex = 9;
		DrawColumn(ref textY, lineHeight, e);
	}

	private void DrawColumn(ref int textY, int lineHeight, PrintPageEventArgs e)
	{
		// Each row must hold at least ten fields.
		string[] row = (string[])_rows[_rowIndex];
		// The label sits at the left margin and the value a third of the width in; text is drawn
		// at a point, so long text is not wrapped.
		e.Graphics.DrawString(_headers[_columnIndex] + ":", _textFont, Brushes.Black, e.MarginBounds.Left, textY, _stringFormat);
		e.Graphics.DrawString(row[_columnIndex], _textFont, Brushes.Black, e.MarginBounds.Left + e.MarginBounds.Width / 3, textY, _stringFormat);
		textY += lineHeight;
	}
}
