// Stand-in for the PagedList package (not served here): one page of a list, with the figures a pager needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PagedList
{
    public interface IPagedList
    {
        int PageNumber { get; }
        int PageSize { get; }
        int PageCount { get; }
        int TotalItemCount { get; }
        bool HasPreviousPage { get; }
        bool HasNextPage { get; }
    }

    public interface IPagedList<out T> : IPagedList, IEnumerable<T>
    {
    }

    public class PagedList<T> : IPagedList<T>
    {
        private readonly List<T> _Items;

        public PagedList(IEnumerable<T> source, int pageNumber, int pageSize)
        {
            var all = source == null ? new List<T>() : source.ToList();
            PageNumber = pageNumber;
            PageSize = pageSize;
            TotalItemCount = all.Count;
            PageCount = (TotalItemCount + pageSize - 1) / pageSize;
            _Items = all.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
        }

        public int PageNumber { get; private set; }
        public int PageSize { get; private set; }
        public int PageCount { get; private set; }
        public int TotalItemCount { get; private set; }
        public bool HasPreviousPage { get { return PageNumber > 1; } }
        public bool HasNextPage { get { return PageNumber < PageCount; } }

        public IEnumerator<T> GetEnumerator() { return _Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class PagedListExtensions
    {
        public static IPagedList<T> ToPagedList<T>(this IEnumerable<T> source, int pageNumber, int pageSize)
        {
            return new PagedList<T>(source, pageNumber, pageSize);
        }
    }
}

namespace PagedList.Mvc
{
    using System.Text;
    using System.Web;
    using System.Web.Mvc;

    public static class HtmlHelperExtensions
    {
        /// <summary>Links to the previous page, every page and the next page; the current page is not a link.</summary>
        public static MvcHtmlString PagedListPager(this HtmlHelper html, IPagedList list, Func<int, string> generatePageUrl)
        {
            var sb = new StringBuilder("<div class=\"pagination-container\"><ul class=\"pagination\">");
            if (list.HasPreviousPage)
                sb.Append("<li><a href=\"" + HttpUtility.HtmlAttributeEncode(generatePageUrl(list.PageNumber - 1)) + "\">&laquo;</a></li>");
            for (int i = 1; i <= list.PageCount; i++)
            {
                if (i == list.PageNumber)
                    sb.Append("<li class=\"active\"><span>" + i + "</span></li>");
                else
                    sb.Append("<li><a href=\"" + HttpUtility.HtmlAttributeEncode(generatePageUrl(i)) + "\">" + i + "</a></li>");
            }
            if (list.HasNextPage)
                sb.Append("<li><a href=\"" + HttpUtility.HtmlAttributeEncode(generatePageUrl(list.PageNumber + 1)) + "\">&raquo;</a></li>");
            sb.Append("</ul></div>");
            return MvcHtmlString.Create(sb.ToString());
        }
    }
}
