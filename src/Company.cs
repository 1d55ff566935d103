/*
 * Holds the organisation's contact and location details as public string fields with preset
 * values; both transport manager fields start empty.
 */
using CMN;

public class Company
{
    public string Name = "Example Academy";
    public string Phone = "(555)010-0100";
    public string Fax = "(555)010-0101";
    public string Address = "100 Example Road";
    public string City = "Springfield";
    public string State = "GA";
    public string Zip = "30000";
    public string Facility = "childcare";
    public string TransportManager = "";
    public string TransportManagerPhone = "";

    
}
