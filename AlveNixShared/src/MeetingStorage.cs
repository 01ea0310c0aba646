namespace AlveNix.Shared;

/// <summary>
/// Table-storage record that keeps one meeting as a string in ZenleRenMeeting.
/// </summary>
public class MeetingStorage
{
    public string PartitionKey { get; set; }
    public string RowKey { get; set; }

    public string ZenleRenMeeting { get; set; }
}
