using System;
using System.Runtime.Serialization;
using System.Xml;
using Service.Data;
using Tellevia.Common;

namespace Example
{
    /// <summary>
    /// Adds a few rows to tbNews through BaseServlet, reads page 1 with the paged getDataSource and
    /// writes that page out as a GetData. Needs the Qms database (or its stand-in) on localhost.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            var servlet = new BaseServlet();
            string[] columns = { "Title", "Pic" };
            for (int i = 1; i <= 3; i++)
            {
                servlet.Add("tbNews", columns, new[] { "News " + i, "news_" + i + ".jpg" }, new[] { true, true });
            }
            string[] pages = { "1", "", "" };
            var page = new GetData();
            page.Dataset = servlet.getDataSource("tbNews", "", "", "", 0, 2, ref pages);
            page.CurIndex = pages[0];
            page.PageSize = pages[1];
            page.TotalCount = pages[2];
            using (var writer = XmlWriter.Create(Console.Out, new XmlWriterSettings { Indent = true }))
            {
                new DataContractSerializer(typeof(GetData)).WriteObject(writer, page);
            }
            Console.WriteLine();
        }
    }
}
