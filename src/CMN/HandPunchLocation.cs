namespace CMN
{
    /// <summary>
    /// Where a hand punch clock stands; the front desk is 100 in the clocks' data
    /// </summary>
    public enum HandPunchLocation
    {
        CHINESE = 1,
        AHOPE = 2,
        FRONTDESK = 100
    }
}
