using System;
using System.Xml.Serialization;

namespace DiskSlicer
{
    /// <summary>
    /// This is the common abstract class of all "DiskObjects" - that is, everything
    /// that occupies sizable space, mainly FileObjects and FolderObjects, in our scenario.
    /// Other scenarios might want to add inheritors for database storage, and such.
    /// </summary>
    [XmlInclude(typeof(FreeSpaceObject))]
    [XmlInclude(typeof(FolderObject))]
    [Serializable]
    public class DiskObject
    {
        /// <summary>
        /// Public get and set are needed so XmlSerializer writes and reads the flag.
        /// </summary>
        bool _isDeleted = false;

        // Instead of using events, since this would also be serialized.
        public bool IsDeleted {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        #region Member
        string name;
        string path;
        long size;
        #endregion
        #region Property: Name
        /// <summary>
        /// The name of this DiskObject, used to show in for instance Tree views.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        #endregion

        #region Property: Path
        /// <summary>
        /// The path of this disk object.
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
        #endregion

        #region Property: Size
        /// <summary>
        /// The size in bytes of this DiskObject, including folders, 
        /// or files.
        /// </summary>
        public long Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
        #endregion

        #region Property: TotalSize
        /// <summary>
        /// The size in bytes of this DiskObject, including folders, 
        /// or files.
        /// </summary>
        public virtual long TotalSize
        {
            // The base type returns its own Size. Folder subtypes can override this to add their
            // contents.
            get
            {
                return Size;
            }
        }
        #endregion

        #region Property: Parent
        /// <summary>
        /// Stores a reference to a parent of this DiskObject.
        /// 
        /// Only the FolderObject inheritor uses this at the current time,
        /// for returning all objects of a FolderObject.
        /// </summary>
        FolderObject parent;
        /// <summary>
        /// Internal, so XmlSerializer skips it. Loaded trees have no parents until
        /// AssignParentToChildren runs.
        /// </summary>
        internal FolderObject Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// For creating a new DiskObject, specifying a file/folder name, path and size.
        /// </summary>
        public DiskObject(string name, string path, long size, FolderObject parent)
        {
            this.name = name;
            this.path = path;
            this.size = size;
            this.parent = parent;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public DiskObject()
        {

        }

        #endregion

        #region Method: AddToSize

        /// <summary>
        /// This method is here to make all inheritors pass down via the
        /// FolderObjects AddToSubfolderSize method.
        /// </summary>
        protected void AddToSize(long size)
        {
            // Adds to this object, then passes the same delta up through the parent chain. Passing
            // a negative value shrinks every ancestor. The chain stops at a null parent.
            this.size += size;
            if (Parent != null)
            {
                Parent.AddToSubfolderSize(size);
            }
        }

        #endregion

        /// <summary>
        /// Sets the parent of this object; overridden in FolderObjects.
        /// </summary>
        /// <param name="parent">The new parent</param>
        public virtual void AssignParentToChildren(FolderObject parent) {
            this.Parent = parent;
        }
    }
}
