// Stand-in for the Facebook SDK's Facebook.Unity.IResult and AccessToken (no Facebook here).
namespace Facebook.Unity
{
    public interface IResult
    {
    }

    public class AccessToken
    {
    }
}
