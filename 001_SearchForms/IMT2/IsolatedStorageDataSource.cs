using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    /// <summary>
    /// A list of strings (one a line) kept in a file of the user's isolated storage, usable as a DataSource.
    /// It is read when created and written back by Close().
    /// </summary>
    public class IsolatedStorageDataSource : List<string>
    {
        private string fileName;

        public IsolatedStorageDataSource(string fileName)
        {
            this.fileName = fileName;
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (store.FileExists(fileName))
                {
                    using (StreamReader sr = new StreamReader(store.OpenFile(fileName, FileMode.Open, FileAccess.Read)))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.Trim().Length > 0)
                                Add(line);
                        }
                    }
                }
            }
        }

        public void Close()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (StreamWriter sw = new StreamWriter(store.OpenFile(fileName, FileMode.Create, FileAccess.Write)))
            {
                foreach (string line in this)
                    sw.WriteLine(line);
            }
        }
    }
}
