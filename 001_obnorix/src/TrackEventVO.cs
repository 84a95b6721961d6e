/// <summary>
/// Event name plus one parameter name with int, float and string slots.
/// </summary>
public class TrackEventVO
{
    public string event_name;
    public string param_name;
    public int param_int;
    public float param_float;
    public string param_string;
}
