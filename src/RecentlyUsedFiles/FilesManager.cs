/*
 * Keeps a list of recently used documents, capped at a maximum count, with options loaded from a
 * comma-separated settings file in isolated user storage. AddFile puts new documents at the front,
 * GetFile resolves a list entry to a path, and the Files getter trims and optionally sorts the
 * list each time it is read. The list and the options are shared across all calls.
 */
namespace RecentlyUsedFiles
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.IsolatedStorage;

	internal class FilesManager
	{
		#region Fields (6)

		private bool sorted;
		private bool reOrderOnFetch;

		private List<FileInfo> files = new List<FileInfo>();
		private int maxFiles = 20;

		private FileComparer fileComparer = new FileComparer();

		private bool wrapFiles;

		#endregion Fields

		#region Constructors (1)

		public FilesManager()
		{
			// An empty string means no settings file was found, so the field defaults stay in
			// place.
			string options = string.Empty;
			using (IsolatedStorageFile settingFile = IsolatedStorageFile.GetUserStoreForAssembly())
			{
				string[] fileNames = settingFile.GetFileNames("RecentlyUsedFiles.config");
				if (fileNames.Length > 0 && fileNames[0] == "RecentlyUsedFiles.config")
				{
					using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream("RecentlyUsedFiles.config", FileMode.Open, settingFile)))
					{
						options = reader.ReadToEnd();
					}
				}
			}

			try
			{
				if (!string.IsNullOrEmpty(options))
				{
					// The expected order is maxFiles, sorted, reOrderOnFetch, wrapFiles; for
					// example "10,true,false,true" gives a cap of 10 and sorting on. If a value
					// fails to parse, the exception is swallowed, and fields already assigned
					// before the failure keep their new values.
					string[] settings = options.Split(',');
					maxFiles = Convert.ToInt32(settings[0]);
					sorted = Convert.ToBoolean(settings[1]);
					reOrderOnFetch = Convert.ToBoolean(settings[2]);
					wrapFiles = Convert.ToBoolean(settings[3]);
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion Constructors

		#region Properties (5)

		public List<FileInfo> Files
		{
			get
			{
				// Reading the list has side effects: it first cuts the list to the first maxFiles
				// entries, then sorts it in place when sorting is on.
				if (files.Count > maxFiles)
				{
					files = files.GetRange(0, maxFiles);
				}

				if (sorted)
				{
					files.Sort(fileComparer);
				}

				return this.files;
			}

			set
			{
				this.files = value;
			}
		}

		public bool Sorted
		{
			get
			{
				return this.sorted;
			}

			set
			{
				sorted = value;
			}
		}

		public int MaxFiles
		{
			get
			{
				return this.maxFiles;
			}

			set
			{
				maxFiles = value;
			}
		}

		public bool ReOrderOnFetch
		{
			get
			{
				return this.reOrderOnFetch;
			}

			set
			{
				this.reOrderOnFetch = value;
			}
		}

		public bool WrapFiles
		{
			get
			{
				return this.wrapFiles;
			}

			set
			{
				this.wrapFiles = value;
			}
		}


		#endregion Properties

		#region Methods (5)

		public void UpdateOptions(int maxFiles, bool setSorted, bool reorderOnFetch, bool wrapFiles)
		{
			this.MaxFiles = maxFiles;
			this.Sorted = setSorted;
			this.ReOrderOnFetch = reorderOnFetch;
			this.WrapFiles = wrapFiles;

			// Drops the tail to match the new cap; with 25 entries and a cap of 20,
			// RemoveRange(20, 5) removes the last five.
			if (files.Count > maxFiles)
			{
				files.RemoveRange(maxFiles, files.Count - maxFiles);
			}
		}

		public bool AddFile(EnvDTE.Document document)
		{
			bool fileFound = false;
			// Matching is by file name only, so an existing entry keeps its place in the list and
			// only its path is updated.
			foreach (FileInfo file in files)
			{
				if (file.Name == document.Name)
				{
					file.Path = document.FullName;
					fileFound = true;
					break;
				}
			}

			if (!fileFound)
			{
				files.Insert(0, new FileInfo(document.Name, document.Path + document.Name));
			}

			if (files.Count > maxFiles)
			{
				for (int i = maxFiles; i <= files.Count - 1; i++)
				{
					files.RemoveAt(i);
				}
			}

			// Returns true when an existing entry was updated and false when a new one was added
			// at the front.
			return fileFound;
		}

		public void RemoveFile(int fileId)
		{
			files.RemoveAt(fileId);
		}

		public void RemoveAll()
		{
			files.Clear();
		}

		/// <summary>
		/// Gets the file name at the specified index
		/// </summary>
		/// <param name="fileId">Index of the file</param>
		/// <param name="applicationDocuments">Open documents in Visual Studio</param>
		/// <param name="buttonText">Button text</param>
		/// <param name="refresh">Is the window required to be refreshed</param>
		/// <param name="openFile">Open the file in Visual Studio, if it isn't already opened</param>
		/// <param name="outOfSync">Are the files out of sync with the current list</param>
		/// <returns>Path of the file</returns>
		public string GetFile(int fileId, EnvDTE.Documents applicationDocuments, string buttonText, out bool refresh, out bool openFile, out bool outOfSync)
		{
			refresh = false;
			openFile = true;
			outOfSync = false;
			FileInfo fileInfo = files[fileId];
			string buttonTextPrefix = buttonText.Length >= 24 ? buttonText.Substring(0, 24) : buttonText;
			// The first 24 characters of the button text must appear in the stored name. If they
			// do not, the caller is told the list is out of sync, and the path is returned without
			// reordering.
			if (!fileInfo.Path.Contains(fileInfo.Name) || !fileInfo.Name.Contains(buttonTextPrefix))
			{
				outOfSync = true;
				return fileInfo.Path;
			}
			
			if (reOrderOnFetch)
			{
				files.RemoveAt(fileId);
				files.Insert(0, fileInfo);
				refresh = true;
			}

			foreach (EnvDTE.Document document in applicationDocuments)
			{
				// The name must match exactly, but the full path is compared case-insensitively. A
				// match activates the open document and tells the caller not to open it again.
				if (document.Name == fileInfo.Name && document.FullName.ToLower() == fileInfo.Path.ToLower())
				{
					document.Activate();
					openFile = false;
					break;
				}
			}

			return fileInfo.Path;
		}
		#endregion Methods
	}
}
