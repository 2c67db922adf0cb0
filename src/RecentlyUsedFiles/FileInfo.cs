using System.Collections.Generic;

namespace RecentlyUsedFiles
{
    /// <summary>A file listed in the tool window.</summary>
    public class FileInfo
    {
        private string name;
        private string path;

        public FileInfo(string name, string path)
        {
            this.name = name;
            this.path = path;
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }
    }

    /// <summary>Orders files by name, for the "Alphabetical" sort option.</summary>
    internal class FileComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y)
        {
            return string.Compare(x.Name, y.Name);
        }
    }
}
