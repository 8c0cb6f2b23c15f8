/*
 * Holds a static FileSaveSiparis method whose body performs no work.
 */
namespace BraveNix.Helpers
{
    public class FileHelpers
    {
        public static void FileSaveSiparis(string Liste, string Cari)
        {
        }
    }
}
