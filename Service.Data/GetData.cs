/*
 * Carries one page of query results in a DataSet, with paging values (total count, current index,
 * page size) alongside it, as a WCF data contract.
 */
using System.Data;
using System.Runtime.Serialization;
namespace Service.Data
{
    [DataContract]
    public class GetData
    {
        /// <summary>
        /// The private fields carry the DataMember attribute, not the properties, so the serializer
        /// uses the underscore-prefixed field names as member names.
        /// </summary>
        [DataMember]
        private DataSet _Dataset;
        public DataSet Dataset
        {
            get
            {
                return _Dataset;
            }

            set
            {
                _Dataset = value;
            }
        }
        [DataMember]
        private string _TotalCount;
        public string TotalCount
        {
            get
            {
                return _TotalCount;
            }

            set
            {
                _TotalCount = value;
            }
        }

        [DataMember]
        private string _CurIndex;
        public string CurIndex
        {
            get
            {
                return _CurIndex;
            }

            set
            {
                _CurIndex = value;
            }
        }

        [DataMember]
        private string _PageSize;
        public string PageSize
        {
            get
            {
                return _PageSize;
            }

            set
            {
                _PageSize = value;
            }
        }
    }
}
