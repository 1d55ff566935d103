using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CMN;

/// <summary>
/// An employee enrolled at a hand punch clock, by location and SSN
/// </summary>
public class HandPunchUser : DBItem<HandPunchUser>
{
    public HandPunchUser()
    {
    }

    public HandPunchUser(HandPunchLocation location, string ssn, string code)
    {
        set("location", (int)location);
        set("ssn", ssn);
        set("code", code);
    }

    public HandPunchLocation Location { get { return (HandPunchLocation)getInt("location"); } }
    public string SSN { get { return getString("ssn"); } }
    public string Code { get { return getString("code"); } }
    public string Template { get { return getString("template"); } }
}

namespace TELBELIA.DomainModel.Cloud.HandPunch
{
    /// <summary>
    /// The cloud's list of hand punch employees
    /// </summary>
    [Table("handpunch.employees")]
    public class Employee
    {
        [Key]
        public int Location { get; set; }
        [Key]
        public string SSN { get; set; }
        public string Code { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Template { get; set; }
    }
}
