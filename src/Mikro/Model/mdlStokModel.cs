/*
 * Holds a model code and name, a date, entry, exit and remaining quantity totals, and a list of
 * mdlStok item records in StokBilgi.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace BraveNix.Mikro.Model
{
    public class mdlStokModel
    {
        public DateTime tarih { get; set; }
        public string model_kod { get; set; }
        public string model_isim { get; set; }
        public double model_giris { get; set; }
        public double model_cikis { get; set; }
        public double model_kalan { get; set; }

        public List<mdlStok> StokBilgi { get; set; }
    }
}
