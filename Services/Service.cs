/*
 * WCF service that parks each BeginAsyn call as an MYAsynResult in the shared CacheList; each Add
 * completes every parked result, running its callback, and then empties the list. Both paths lock
 * the list because calls may run concurrently.
 */
using System;
using Contracts;
using System.ServiceModel;

namespace Services
{ 
    /// <summary>
    /// Instances are per session, but the list is static, so an Add from any session completes
    /// calls parked by all sessions.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class Service : IService
    {
         public string Init()
        {

            return "";
        }

        public string Add()
        {
            //当执行Add方法的时候回执行加入到列表中的所有回调实现类的回调
            // Locked, so that a request parked meanwhile waits for the next Add instead of being cleared.
            lock (CacheList.list)
            {
                if (CacheList.list.Count > 0)
                {

                    foreach (var result in CacheList.list)
                    {
                        result.Complete();

                    }
                    //一次性调用完以后，对列表进行清空
                    CacheList.list.Clear();
                }
            }
            return "Add";
        }
        
        public IAsyncResult BeginAsyn(AsyncCallback userCallback, object stateObject)
        {
            //当客户端调用这个方法的时候加入到回调实现类列表中
            MYAsynResult result = new MYAsynResult(userCallback, stateObject);
            lock (CacheList.list)
                CacheList.list.Add(result);
            return result;
        }

        public string EndAsyn(IAsyncResult ar)
        {
            //什么也不处理
            return "Asyn";
        }
        
    }
}
