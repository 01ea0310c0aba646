/*
 * A feedback record: email address and comment plus PartitionKey and RowKey strings, all null
 * until set.
 */
namespace AlveNix.Shared
{
    public class Feedback
    {
        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public string EmailAddress { get; set; }
        public string Comment { get; set; }
        public Feedback() { }
    }
}
