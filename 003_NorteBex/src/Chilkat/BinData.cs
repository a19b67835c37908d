/*
 * Declares an empty class whose constructor does nothing.
 */
namespace Chilkat
{
    class BinData
    {
        public BinData()
        {

        }
    }
}
