using System;
using System.ServiceModel;

namespace Contracts
{
    /// <summary>
    /// Asyn is a long poll: BeginAsyn parks the request until a later Add completes it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.1.com", SessionMode = SessionMode.Required)]
    public interface IService
    {
        [OperationContract]
        string Init();

        [OperationContract]
        string Add();

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAsyn(AsyncCallback userCallback, object stateObject);

        string EndAsyn(IAsyncResult ar);
    }
}
