/*
 * Converts plain text to HTML fragments and back. FormatLinks walks the text once. It passes
 * ordinary runs through GetHTMLText for escaping and turns each bracketed [url] or [url caption]
 * into an anchor whose href is screened by GetLinkHref; anything GetLinkHref rejects is written
 * out as escaped text instead. GetHTMLText escapes markup characters and Latin-1 symbols to
 * entities and line breaks to <br /> and <p>, and GetNormalText maps those entities and tags back
 * to characters. All methods are static and keep no state between calls.
 */
using System;
using System.Net;
using System.Text;

namespace HtmlLib
{
    public class Html
    {
        static public string FormatLinks(string text)
        {
            int textLength = text.Length;
            // True between a '[' and its closing ']'; decides whether ordinary characters go to
            // links or to normalText.
            bool sLinks = false;
            string links = "";
            string result = "";

            char curChar;
            string normalText = "";
            for (int i=0; i< textLength; i++)
            {
                curChar = text[i];
                switch (curChar){
                    // Flushes pending outside text as escaped HTML before link capture starts. A
                    // second '[' before any ']' empties what had been collected for the first, so
                    // brackets do not nest.
                    case '[':
                        result += GetHTMLText(normalText);
                        normalText = "";
                        links = "";
                        sLinks = true;
                        break;
                    case ']':
                        // A ']' with no open '[' is ordinary text and gets escaped along with the
                        // rest of normalText.
                        if (!sLinks)
                        {
                            normalText += curChar;
                            break;
                        }
                        // Empty brackets "[]" skip this block and add nothing to the result.
                        if (links.Length > 0)
                        {
                            links = links.Trim();
                            // Splits on single spaces: the first piece is the URL and the rest is
                            // the caption. Trim beforehand keeps "[ url ]" a one-piece link.
                            string[] parts = links.Split(' ');
                            // A bare [url] shows the URL itself as link text and gets no target
                            // attribute.
                            if (parts.Length == 1)
                            {
                                string url= parts[0];
                                string href = GetLinkHref(url);
                                if (href != null)
                                    result += "<a href=\""+ href + "\">" + GetHTMLText(url) + "</a>";
                                else
                                    result += GetHTMLText(url);
                            }
                            else
                            {
                                string url = parts[0];
                                // Rejoins the caption words with single spaces. Because Split(' ')
                                // keeps empty entries, "[u a  b]" gives parts u, a, "", b, and the
                                // caption "a  b" keeps its double space.
                                string text1 = String.Join(" ", parts, 1, parts.Length -1); 
                                string href = GetLinkHref(url);
                                // A rejected URL drops the anchor but keeps the caption, escaped,
                                // so the words still appear.
                                if (href != null)
                                    result += "<a href=\""+ href + "\" target=\"_blank\">" + GetHTMLText(text1) + "</a>"; 
                                else
                                    result += GetHTMLText(text1);
                            }
                        }
                        // Resets the state so text after ']' is collected as ordinary text again.
                        sLinks = false;
                        links = "";
                        normalText ="";
                        break;
                    default:
                        if (sLinks)
                            links += curChar;
                        else
                            normalText += curChar;
                        break;
                }
            }
            // Flushes trailing ordinary text, which the loop writes out only when a '[' arrives.
            if (normalText.Length > 0)
                result += GetHTMLText(normalText);
            return result;
        }

        private static string GetLinkHref(string url)
        {
            int colon = url.IndexOf(':');
            if (colon >= 0)
            {
                int end = url.IndexOfAny(new char[] { '/', '?', '#' });
                if (end < 0 || colon < end)
                {
                    string scheme = url.Substring(0, colon).ToLowerInvariant();
                    // A one-letter scheme from a to z is taken as a drive letter, as in
                    // "D:\file.txt", and allowed.
                    bool driveLetter = scheme.Length == 1 && scheme[0] >= 'a' && scheme[0] <= 'z';
                    if (!driveLetter && scheme != "http" && scheme != "https" && scheme != "ftp"
                        && scheme != "mailto" && scheme != "file")
                        return null;
                }
            }
            // Encoding turns '"', '&', '<' and '>' into entities so the URL cannot end the href
            // attribute early.
            return WebUtility.HtmlEncode(url);
        }

        /// <summary>
        /// Escapes plain text for HTML with chained StringBuilder.Replace calls. Each call rewrites
        /// every occurrence before the next one runs, so later replacements see the output of
        /// earlier ones and the order below matters.
        /// </summary>
        static public string GetHTMLText(string strText)
        {
            StringBuilder result = new StringBuilder(strText);
            // '&' must be replaced first. Done later, it would re-escape the '&' of every entity
            // added before it, so "<" would end up as "&amp;lt;".
            result = result.Replace("&", "&amp;");
            // Runs of three spaces become non-breaking spaces so HTML keeps them. A run of four
            // leaves one plain space after the group, and single or double spaces pass unchanged.
            result = result.Replace("   ", "&nbsp;&nbsp;&nbsp");
            // Widens a tab to three non-breaking spaces.
            result = result.Replace("\t", "&nbsp;&nbsp;&nbsp;");
            result = result.Replace("\"", "&quot;");
            // Angle brackets are escaped here, before the <br /> and <p> tags are added at the
            // end, so only tags added by this method remain as markup.
            result = result.Replace("<", "&lt;");
            result = result.Replace(">", "&gt;");
            // From here to ÿ, Latin-1 symbols and letters are replaced by their named entities.
            // The entity names are plain ASCII, so no later replacement matches inside them.
            result = result.Replace("¡", "&iexcl;");
            result = result.Replace("¢", "&cent;");
            result = result.Replace("£", "&pound;");
            result = result.Replace("¤", "&curren;");
            result = result.Replace("¥", "&yen;");
            result = result.Replace("¦", "&brvbar;");
            result = result.Replace("§", "&sect;");
            result = result.Replace("¨", "&uml;");
            result = result.Replace("©", "&copy;");
            result = result.Replace("ª", "&ordf;");
            result = result.Replace("«", "&laquo;");
            result = result.Replace("¬", "&not");
            result = result.Replace("\u00AD", "&shy;");
            result = result.Replace("®", "&reg;");
            result = result.Replace("¯", "&macr;");
            result = result.Replace("°", "&deg;");
            result = result.Replace("±", "&plusmn;");
            result = result.Replace("²", "&sup2;");
            result = result.Replace("³", "&sup3;");
            result = result.Replace("´", "&acute;");
            result = result.Replace("µ", "&micro;");
            result = result.Replace("¶", "&para;");
            result = result.Replace("·", "&middot;");
            result = result.Replace("¸", "&cedil;");
            result = result.Replace("¹", "&sup1;");
            result = result.Replace("º", "&ordm;");
            result = result.Replace("»", "&raquo;");
            result = result.Replace("¼", "&frac14;");
            result = result.Replace("½", "&frac12;");
            result = result.Replace("¾", "&frac34;");
            result = result.Replace("¿", "&iquest;");
            result = result.Replace("À", "&Agrave;");
            result = result.Replace("Á", "&Aacute;");
            result = result.Replace("Â", "&Acirc;");
            result = result.Replace("Ã", "&Atilde;");
            result = result.Replace("Ä", "&Auml;");
            result = result.Replace("Å", "&Aring;");
            result = result.Replace("Æ", "&AElig;");
            result = result.Replace("Ç", "&Ccedil;");
            result = result.Replace("È", "&Egrave;");
            result = result.Replace("É", "&Eacute;");
            result = result.Replace("Ê", "&Ecirc;");
            result = result.Replace("Ë", "&Euml;");
            result = result.Replace("Ì", "&Igrave;");
            result = result.Replace("Í", "&Iacute;");
            result = result.Replace("Î", "&Icirc;");
            result = result.Replace("Ï", "&Iuml;");
            result = result.Replace("Ð", "&ETH;");
            result = result.Replace("Ñ", "&Ntilde;");
            result = result.Replace("Ò", "&Ograve;");
            result = result.Replace("Ó", "&Oacute;");
            result = result.Replace("Ô", "&Ocirc;");
            result = result.Replace("Õ", "&Otilde;");
            result = result.Replace("Ö", "&Ouml;");
            result = result.Replace("×", "&times;");
            result = result.Replace("Ø", "&Oslash;");
            result = result.Replace("Ù", "&Ugrave;");
            result = result.Replace("Ú", "&Uacute;");
            result = result.Replace("Û", "&Ucirc;");
            result = result.Replace("Ü", "&Uuml;");
            result = result.Replace("Ý", "&Yacute;");
            result = result.Replace("Þ", "&THORN;");
            result = result.Replace("ß", "&szlig;");
            result = result.Replace("à", "&agrave;");
            result = result.Replace("á", "&aacute;");
            result = result.Replace("â", "&acirc;");
            result = result.Replace("ã", "&atilde;");
            result = result.Replace("ä", "&auml;");
            result = result.Replace("å", "&aring;");
            result = result.Replace("æ", "&aelig;");
            result = result.Replace("ç", "&ccedil;");
            result = result.Replace("è", "&egrave;");
            result = result.Replace("é", "&eacute;");
            result = result.Replace("ê", "&ecirc;");
            result = result.Replace("ë", "&euml;");
            result = result.Replace("ì", "&igrave;");
            result = result.Replace("í", "&iacute;");
            result = result.Replace("î", "&icirc;");
            result = result.Replace("ï", "&iuml;");
            result = result.Replace("ð", "&eth;");
            result = result.Replace("ñ", "&ntilde;");
            result = result.Replace("ò", "&ograve;");
            result = result.Replace("ó", "&oacute;");
            result = result.Replace("ô", "&ocirc;");
            result = result.Replace("õ", "&otilde;");
            result = result.Replace("ö", "&ouml;");
            result = result.Replace("÷", "&divide;");
            result = result.Replace("ø", "&oslash;");
            result = result.Replace("ù", "&ugrave;");
            result = result.Replace("ú", "&uacute;");
            result = result.Replace("û", "&ucirc;");
            result = result.Replace("ü", "&uuml;");
            result = result.Replace("ý", "&yacute;");
            result = result.Replace("þ", "&thorn;");
            result = result.Replace("ÿ", "&yuml;");
            // The double line break must be replaced before the single one; otherwise "\r\n\r\n"
            // would become two <br /> tags instead of a paragraph tag.
            result = result.Replace("\r\n\r\n", "<p>");
            // Only the "\r\n" pair is matched; a lone "\n" or "\r" stays as it is in the output.
            result = result.Replace("\r\n", "<br />");
            return result.ToString();
        }	
        /// <summary>
        /// Maps the entities and tags produced by GetHTMLText back to characters, using the same
        /// chained Replace calls. Both "&lt;br /&gt;" and "&lt;br&gt;" become "\r\n", and
        /// "&lt;p&gt;" becomes a blank line, so "a&lt;p&gt;b" turns into "a\r\n\r\nb".
        /// </summary>
        static public string GetNormalText(string strText)
        {
            StringBuilder result = new StringBuilder(strText);
            result = result.Replace("&quot;", "\"");
            result = result.Replace("&amp;", "&");
            result = result.Replace("&lt;", "<");
            result = result.Replace("&gt;", ">");
            // The Latin-1 entity list mirrors the one in GetHTMLText, entity for character.
            result = result.Replace("&iexcl;", "¡");
            result = result.Replace("&cent;", "¢");
            result = result.Replace("&pound;", "£");
            result = result.Replace("&curren;", "¤");
            result = result.Replace("&yen;", "¥");
            result = result.Replace("&brvbar;", "¦");
            result = result.Replace("&sect;", "§");
            result = result.Replace("&uml;", "¨");
            result = result.Replace("&copy;", "©");
            result = result.Replace("&ordf;", "ª");
            result = result.Replace("&laquo;", "«");
            result = result.Replace("&not", "¬");
            result = result.Replace("&shy;", "\u00AD");
            result = result.Replace("&reg;", "®");
            result = result.Replace("&macr;", "¯");
            result = result.Replace("&deg;", "°");
            result = result.Replace("&plusmn;", "±");
            result = result.Replace("&sup2;", "²");
            result = result.Replace("&sup3;", "³");
            result = result.Replace("&acute;", "´");
            result = result.Replace("&micro;", "µ");
            result = result.Replace("&para;", "¶");
            result = result.Replace("&middot;", "·");
            result = result.Replace("&cedil;", "¸");
            result = result.Replace("&sup1;", "¹");
            result = result.Replace("&ordm;", "º");
            result = result.Replace("&raquo;", "»");
            result = result.Replace("&frac14;", "¼");
            result = result.Replace("&frac12;", "½");
            result = result.Replace("&frac34;", "¾");
            result = result.Replace("&iquest;", "¿");
            result = result.Replace("&Agrave;", "À");
            result = result.Replace("&Aacute;", "Á");
            result = result.Replace("&Acirc;", "Â");
            result = result.Replace("&Atilde;", "Ã");
            result = result.Replace("&Auml;", "Ä");
            result = result.Replace("&Aring;", "Å");
            result = result.Replace("&AElig;", "Æ");
            result = result.Replace("&Ccedil;", "Ç");
            result = result.Replace("&Egrave;", "È");
            result = result.Replace("&Eacute;", "É");
            result = result.Replace("&Ecirc;", "Ê");
            result = result.Replace("&Euml;", "Ë");
            result = result.Replace("&Igrave;", "Ì");
            result = result.Replace("&Iacute;", "Í");
            result = result.Replace("&Icirc;", "Î");
            result = result.Replace("&Iuml;", "Ï");
            result = result.Replace("&ETH;", "Ð");
            result = result.Replace("&Ntilde;", "Ñ");
            result = result.Replace("&Ograve;", "Ò");
            result = result.Replace("&Oacute;", "Ó");
            result = result.Replace("&Ocirc;", "Ô");
            result = result.Replace("&Otilde;", "Õ");
            result = result.Replace("&Ouml;", "Ö");
            result = result.Replace("&times;", "×");
            result = result.Replace("&Oslash;", "Ø");
            result = result.Replace("&Ugrave;", "Ù");
            result = result.Replace("&Uacute;", "Ú");
            result = result.Replace("&Ucirc;", "Û");
            result = result.Replace("&Uuml;", "Ü");
            result = result.Replace("&Yacute;", "Ý");
            result = result.Replace("&THORN;", "Þ");
            result = result.Replace("&szlig;", "ß");
            result = result.Replace("&agrave;", "à");
            result = result.Replace("&aacute;", "á");
            result = result.Replace("&acirc;", "â");
            result = result.Replace("&atilde;", "ã");
            result = result.Replace("&auml;", "ä");
            result = result.Replace("&aring;", "å");
            result = result.Replace("&aelig;", "æ");
            result = result.Replace("&ccedil;", "ç");
            result = result.Replace("&egrave;", "è");
            result = result.Replace("&eacute;", "é");
            result = result.Replace("&ecirc;", "ê");
            result = result.Replace("&euml;", "ë");
            result = result.Replace("&igrave;", "ì");
            result = result.Replace("&iacute;", "í");
            result = result.Replace("&icirc;", "î");
            result = result.Replace("&iuml;", "ï");
            result = result.Replace("&eth;", "ð");
            result = result.Replace("&ntilde;", "ñ");
            result = result.Replace("&ograve;", "ò");
            result = result.Replace("&oacute;", "ó");
            result = result.Replace("&ocirc;", "ô");
            result = result.Replace("&otilde;", "õ");
            result = result.Replace("&ouml;", "ö");
            result = result.Replace("&divide;", "÷");
            result = result.Replace("&oslash;", "ø");
            result = result.Replace("&ugrave;", "ù");
            result = result.Replace("&uacute;", "ú");
            result = result.Replace("&ucirc;", "û");
            result = result.Replace("&uuml;", "ü");
            result = result.Replace("&yacute;", "ý");
            result = result.Replace("&thorn;", "þ");
            result = result.Replace("&yuml;", "ÿ");
            result = result.Replace("<br />", "\r\n");
            result = result.Replace("<br>", "\r\n");
            // A <p> yields two line breaks, undoing the paragraph tag that GetHTMLText puts in for
            // a blank line.
            result = result.Replace("<p>", "\r\n\r\n");
            return result.ToString();
        }	
    }
}
