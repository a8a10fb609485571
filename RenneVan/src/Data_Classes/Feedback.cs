/*
 * Plain data record for one feedback submission: an id, text fields, the sender's name and email,
 * a creation time, an IP and a version string, with no behavior.
 */
using System;

namespace RenneVan.Data_Classes
{
    public class Feedback
    {
        public Guid Id { get; set; }
        public string TagItem { get; set; }
        public string Title { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Ip { get; set; }
        public string version { get; set; }
    }
}
