/*
 * Runs paged resource queries by checking the paging values, then forwarding them to the shared
 * ResTransferCompontent instance.
 */
using System;
using ResTransfer;

namespace GUISceneManager
{
    [Autofac.Register(Singleton = true)]
    class QuanonexResNetService : IQuanonexResNetService
    {
        /// <summary>
        /// Every query is limited to this one fixed category.
        /// </summary>
        private readonly string _guiCategory = "RC11020000000000";

        #region

        public void Query(ResLifeCycleStatus resStatus, int index, int pageSize, GetResListFinished finished, string keyWords = "")
        {
            // Bad paging values throw before any request is sent; index 0 is allowed, and pageSize
            // must be at least 1.
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index));

            if (pageSize <= 0)
                throw new ArgumentOutOfRangeException(nameof(pageSize));

            ResTransferCompontent.Instance.GetResListByCategory(_guiCategory, keyWords, index, pageSize,
                (ResListInfoData resListInfor) =>
                {
                    // finished may be null, in which case the result is dropped.
                    finished?.Invoke(resListInfor);
                }, resStatus, "Org/nd/OWNER");
        }

        #endregion
    }
}
