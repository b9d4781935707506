/// <summary>
/// Plain data holder whose only member is an integer tag field.
/// </summary>
public class QueueMessageOut
{
    public int tag;
}
