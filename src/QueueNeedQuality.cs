// Quality levels of the queue need a reputation level expects, lowest first.
public enum QueueNeedQuality
{
    None,
    BasicSeating
}
