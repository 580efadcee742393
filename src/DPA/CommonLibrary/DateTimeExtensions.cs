/*
 * Lets any DateTime call ToShamsi() directly by forwarding it to AHelper.ToShamsi.
 */
using System;

namespace DPA.CommonLibrary
{
    public static class DateTimeExtensions
    {
        public static string ToShamsi(this DateTime date)
        {
            return AHelper.ToShamsi(date);
        }
    }
}
