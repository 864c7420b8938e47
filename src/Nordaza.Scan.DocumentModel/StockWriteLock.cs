using System;

namespace Nordaza.Scan.DocumentModel
{
    /// <summary>
    /// Holds the stock's write lock until disposed: <c>using (new StockWriteLock(stock)) { ... }</c>.
    /// Re-entrant, but not to be taken while the same thread holds only a read lock. The
    /// outermost write lock that changed the batch makes one undo step and raises StockChange
    /// once it is released.
    /// </summary>
    public sealed class StockWriteLock : IDisposable
    {
        #region Fields
        private PersistentStock m_stock;
        #endregion

        #region Construction
        public StockWriteLock(IPersistentStock stock)
        {
            m_stock = (PersistentStock)stock;
            m_stock.EnterWriteLock();
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            if (m_stock != null)
            {
                m_stock.ExitWriteLock();
                m_stock = null;
            }
        }
        #endregion
    }
}
