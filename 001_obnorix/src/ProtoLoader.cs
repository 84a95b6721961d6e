/// <summary>
/// The name most callers use for GridEncrypt.ProtoLoader.
/// </summary>
public class ProtoLoader : GridEncrypt.ProtoLoader
{
}
