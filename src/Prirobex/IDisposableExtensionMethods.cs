/*
 * Disposes an IDisposable only when IsValidateSafe reports it as valid, so callers can call
 * DisposeSafe without checking first.
 */
using System;

namespace Prirobex
{
    /// <summary>
    /// IDisposable拡張機能
    /// </summary>
    public static class IDisposableExtensionMethods
    {
        /// <summary>
        /// IDisposableなオブジェクトを解体するときに使用する安全なメソッド
        /// </summary>
        /// <param name="self"></param>
        public static void DisposeSafe(this IDisposable self)
        {
            if(self.IsValidateSafe())
            {
                self.Dispose();
            }
        }
    }
}
