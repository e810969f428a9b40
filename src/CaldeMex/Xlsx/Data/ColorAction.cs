/*
 * Serializable public enum with three color choices: LeaveAndRemoveColor, Remove, Leave.
 */
using System;

namespace CaldeMex.Xlsx.Data
{
    [Serializable]
    public enum ColorAction
    {
        LeaveAndRemoveColor,
        Remove,
        Leave
    }
}
