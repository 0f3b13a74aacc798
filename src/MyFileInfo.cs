/*
 * Pairs a file's full name with a class label, both set by the constructor.
 */
namespace ElneBex
{
    class MyFileInfo
    {
        public string fullName;
        public string fileClass;
        public MyFileInfo(string name,string fclass)
        {
            fullName = name;
            fileClass = fclass;
        }
    }
}
