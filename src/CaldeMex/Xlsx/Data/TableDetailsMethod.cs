/*
 * Serializable internal enum with two table detail methods: GroupRows and AlternateRows.
 */
using System;

namespace CaldeMex.Xlsx.Data
{
    [Serializable]
    internal enum TableDetailsMethod
    {
        GroupRows,
        AlternateRows
    }
}
