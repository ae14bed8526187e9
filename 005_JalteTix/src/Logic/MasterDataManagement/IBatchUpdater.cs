namespace JalteTix.Logic.MasterDataManagement
{
    /// <summary>
    /// Interface of every batch updater
    ///</summary>
    internal interface IBatchUpdater
    {
        void ProcessBatch();

        /// <summary>
        /// Handler type comes from BatchUpdaterBase, so every updater shares one signature.
        /// </summary>
        event BatchUpdaterBase.RowProcessedHandler RowProcessed;
    }
}
