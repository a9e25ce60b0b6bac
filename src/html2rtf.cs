/*
 * Converts HTML text to RTF by passing real HTML markup to an external converter and otherwise
 * returning a fixed RTF document; a helper encodes the result as UTF-8 bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;


namespace PriteRa
{
    class html2rtf
    {

        public static byte[] toRtfByteArray(string html)
        {
            // Null or non-HTML input still yields bytes, because toRtf returns the fixed document
            // instead.
            return System.Text.Encoding.UTF8.GetBytes(toRtf(html));
        }

        #region "CONVERSIÓN ESTANDAR"

        /// <summary>
        /// convierte HTML a RTF
        /// </summary>
        /// <param name="html">código html string </param>
        public static string toRtf(string html)
        {

            // The substring check is case-sensitive, so input that only contains "<HTML" gets the
            // fixed document.
            if (html != null && html.Length > 0 && html.Contains("<html"))
            {
                return MarkupConverter.HtmlToRtfConverter.ConvertHtmlToRtf(html);
            }
            else
            {
                return "{\\rtf1\\ansi\\deff0\\nouicompat{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 System;}}{\\*\\generator Riched20 14.0.7155.5000; }                {\\*\\mmathPr\\mwrapIndent1440}\\viewkind4\\uc1\\pard\\b\\f0\\fs20\\lang1033\\'00\\par}";
            }
        }

        #endregion


    }
}
