using Zallavio.Text.PDF.Accurate.Streams;

namespace Zallavio.Text.PDF.Accurate
{
    internal partial class ObjectStream
    {
        private int objStrNum; //object number of the object stream
        private int[] objNums; //object numbers
        private int nObjects = 0; //number of objects in the stream
        private PdfObject[] objs = null; //the objects
    }
}
