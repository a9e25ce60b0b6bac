// Stand-in for the MarkupConverter library's HtmlToRtfConverter, which no registry serves: parses the HTML
// with HtmlAgilityPack and writes a plain RTF document.
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace MarkupConverter
{
    public static class HtmlToRtfConverter
    {
        public static string ConvertHtmlToRtf(string htmlText)
        {
            var document = new HtmlDocument();
            document.LoadHtml(htmlText);
            var rtf = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\uc1\htmautsp\deff2{\fonttbl{\f2\fswiss Arial;}}{\colortbl;\red0\green0\blue0;}");
            Write(document.DocumentNode, rtf);
            return rtf.Append('}').ToString();
        }

        private static void Write(HtmlNode node, StringBuilder rtf)
        {
            if (node.NodeType == HtmlNodeType.Text)
            {
                foreach (char c in HtmlEntity.DeEntitize(((HtmlTextNode)node).Text))
                {
                    if (c == '\\' || c == '{' || c == '}')
                        rtf.Append('\\').Append(c);
                    else if (c > 127)
                        rtf.Append(@"\u").Append((short)c).Append('?');
                    else
                        rtf.Append(char.IsWhiteSpace(c) ? ' ' : c);
                }
                return;
            }
            string name = node.Name;
            if (node.NodeType == HtmlNodeType.Comment || name == "head" || name == "script" || name == "style")
                return;
            if (name == "br")
            {
                rtf.Append(@"\line ");
                return;
            }
            rtf.Append('{').Append(name == "b" || name == "strong" ? @"\b " : name == "i" || name == "em" ? @"\i " : name == "u" ? @"\ul " : "");
            foreach (HtmlNode child in node.ChildNodes)
                Write(child, rtf);
            rtf.Append('}');
            if (Regex.IsMatch(name, "^(p|div|li|h[1-6])$"))
                rtf.Append(@"\par ");
        }
    }
}
