/*
 * Pairs a currency number with its name.
 */
namespace BraveNix.Mikro.Model
{
    public class mdlDoviz
    {
        public int doviz_no { get; set; }
        public string doviz_ismi { get; set; }
    }
}
