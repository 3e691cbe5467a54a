/*
 * Holds one guestbook post: ParentID 0 marks a thread root, and replies carry their root's GID.
 */
using System;

namespace EvreTix.Model
{
    public class M_GuestBook
    {
        public int GID { get; set; }
        public int CateID { get; set; }
        public int ParentID { get; set; }
        public int UserID { get; set; }
        public string Title { get; set; }
        public string TContent { get; set; }
        public DateTime GDate { get; set; }
        public string IP { get; set; }
        /// <summary>
        /// True when the lookup found no row.
        /// </summary>
        public bool IsNull { get; set; }
    }
}
