/*
 * Carries one account's data and has no logic: a Guid and a code, two title strings, three
 * balances held as double, an integer field and three currency strings.
 */
using System;

namespace BraveNix.Mikro.Model
{
    /// <summary>
    /// An account with its balances in main, alternative and original currency.
    /// </summary>
    public class mdlCariBakiye
    {
        public Guid cari_Guid { get; set; }
        public string cari_kod { get; set; }
        public string cari_unvan1 { get; set; }
        public string cari_unvan2 { get; set; }
        /// <summary>
        /// Being double, these balances can show binary rounding error once they are summed.
        /// </summary>
        public double cari_ana { get; set; }
        public double cari_alternatif { get; set; }
        public double cari_orjinal { get; set; }
        public int cari_hareket { get; set; }
        public string cari_doviz { get; set; }
        public string cari_doviz1 { get; set; }
        public string cari_doviz2 { get; set; }
    }
}
