/*
 * Sets the link label text from the glossary and moves the link's start past that text.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using DSSLogger;
using GlossaryLibrary;

namespace DSS.App.FileDownloader
{
	/// <summary>
	/// Finish Message Dialog for MoveFilesToPortable
	/// </summary>
	public class MoveFinishMessageDialog : DownloadFinishMessageDialog
	{
		public MoveFinishMessageDialog()
		{
			DescriptionLinkLabelText = Glossary.GetString ( 80037 );
			try
			{
				LinkArea area = DescriptionLinkLabelLinkArea;
				// The start is the text length plus 2 plus the parsed glossary number, for example
				// 30 + 2 + 4 = 36. A parse failure is logged and leaves the area unchanged.
				area.Start = DescriptionLinkLabelText.Length + 2;
				area.Start = area.Start + int.Parse ( Glossary.GetString ( 80039 ) );
				DescriptionLinkLabelLinkArea = area;
			}
			catch( Exception e )
			{
				DebugLogWritter.Error ( MethodBase.GetCurrentMethod(), "Exception", e );			
			}
		}
	}
}
