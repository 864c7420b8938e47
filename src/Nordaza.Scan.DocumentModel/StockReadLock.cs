using System;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// Holds the stock's read lock until disposed: <c>using (new StockReadLock(stock)) { ... }</c>.
    /// Re-entrant, and allowed inside a write lock of the same thread.
    /// </summary>
    public sealed class StockReadLock : IDisposable
    {
        #region Fields
        private PersistentStock m_stock;
        #endregion

        #region Construction
        public StockReadLock(IPersistentStock stock)
        {
            m_stock = (PersistentStock)stock;
            m_stock.EnterReadLock();
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            if (m_stock != null)
            {
                m_stock.ExitReadLock();
                m_stock = null;
            }
        }
        #endregion
    }
}
