/*
 * An IAsyncResult that stays pending until Complete is called, which marks it completed and then
 * invokes the stored callback with itself.
 */
using System;

namespace Services
{
    /// <summary>
    /// Completion happens only through Complete, which Add triggers.
    /// </summary>
    public class MYAsynResult : IAsyncResult
    {
        /// <summary>
        /// Callback from the constructor; when it is null, Complete only sets the flag.
        /// </summary>
        private AsyncCallback cb;
        private object asyncState;
        private bool isCompleted;
        public MYAsynResult(AsyncCallback cb, object stateObject)
        {
            this.cb = cb;
            AsyncState = stateObject;
        }
        //AsyncState链接BeginAsyn的AsyncState
        public object AsyncState
        {
            get
            {
                return asyncState;
            }
            set
            {
                asyncState = value;
            }
        }
        //一些状态的操作
        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get { return null; }
        }

        /// <summary>
        /// Always false, since completion comes from a later Complete call rather than from inside
        /// the Begin call.
        /// </summary>
        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
            set
            {
                isCompleted = value;
            }
        }
        /// <summary>
        /// 回调的执行
        /// </summary>
        public void Complete()
        {
            // The flag is set before the callback runs, so a callback that reads IsCompleted sees
            // true.
            IsCompleted = true;
            if (cb != null)
                cb(this);
        }
    }
}
