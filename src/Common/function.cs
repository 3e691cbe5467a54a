/*
 * Writes HTML error pages that end the response and builds pager link bars. The pager keeps the
 * current query string and changes only its "p" value.
 */
using System.Collections.Specialized;
using System.Web;

namespace EvreTix.Common
{
    public static class function
    {
        public static void WriteErrMsg(string msg)
        {
            WriteErrMsg(msg, "javascript:history.back()");
        }

        public static void WriteErrMsg(string msg, string url)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Write("<html><head><meta charset=\"utf-8\" /><title>错误信息</title></head><body><div>" + msg + "</div><a href=\"" + url + "\">返回</a></body></html>");
            // End stops the rest of the page from running after the message is written.
            response.End();
        }

        public static string ShowPage(int total, int size, int page, bool showTotal, string unit)
        {
            // This is ceiling division: total 23 and size 10 give (23+9)/10 = 3 pages, and size
            // must be nonzero.
            int pageCount = (total + size - 1) / size;
            // An empty result (total 0) still shows one page.
            if (pageCount < 1)
            {
                pageCount = 1;
            }
            string html = showTotal ? "共" + total + unit + " " : "";
            html += "第" + page + "/" + pageCount + "页 ";
            NameValueCollection query = HttpUtility.ParseQueryString(HttpContext.Current.Request.Url.Query);
            // The previous and next targets are clamped to stay within 1..pageCount.
            html += PageLink(query, "首页", 1) + PageLink(query, "上一页", page > 1 ? page - 1 : 1);
            html += PageLink(query, "下一页", page < pageCount ? page + 1 : pageCount) + PageLink(query, "尾页", pageCount);
            return html;
        }

        private static string PageLink(NameValueCollection query, string text, int page)
        {
            // Every link shares one collection, so each call overwrites p before serialising it.
            query["p"] = page.ToString();
            return "<a href=\"?" + HttpUtility.HtmlAttributeEncode(query.ToString()) + "\">" + text + "</a> ";
        }
    }
}
