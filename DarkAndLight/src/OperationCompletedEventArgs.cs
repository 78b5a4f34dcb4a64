/*
 * Event arguments that carry the IAsyncResult of a finished asynchronous operation, readable and
 * replaceable through AsyncResult.
 */
using System;

namespace DarkAndLight
{
    class OperationCompletedEventArgs : EventArgs
    {
        private IAsyncResult asyncResult;
        public IAsyncResult AsyncResult
        {
            get { return asyncResult; }
            set { asyncResult = value; }
        }

        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }
    }
}
