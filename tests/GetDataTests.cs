/*
 * Round-trips a one-row GetData page through DataContractSerializer. The XML must hold elements
 * named _Dataset, _TotalCount, _CurIndex and _PageSize. Reading the XML back must give the same
 * table row and the same three counts.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Service.Data;
using Xunit;

namespace Tests
{
    public class GetDataTests
    {
        [Fact]
        public void PageCrossesDataContractSerializerUnderFieldNames()
        {
            var table = new DataTable("tbNews");
            table.Columns.Add("Title");
            table.Rows.Add("A");
            var dataset = new DataSet();
            dataset.Tables.Add(table);
            var page = new GetData { Dataset = dataset, TotalCount = "3", CurIndex = "1", PageSize = "2" };

            var serializer = new DataContractSerializer(typeof(GetData));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, page);
            string xml = Encoding.UTF8.GetString(stream.ToArray());
            foreach (string name in new[] { "_Dataset", "_TotalCount", "_CurIndex", "_PageSize" })
            {
                Assert.Contains("<" + name + ">", xml);
            }

            // The stream is rewound because WriteObject left its position at the end.
            stream.Position = 0;
            var back = (GetData)serializer.ReadObject(stream);
            Assert.Equal("A", back.Dataset.Tables["tbNews"].Rows[0]["Title"]);
            Assert.Equal(new[] { "3", "1", "2" }, new[] { back.TotalCount, back.CurIndex, back.PageSize });
        }
    }
}
