// Stand-in for the Facebook SDK's Facebook.Unity.IResult and AccessToken (no Facebook here: nobody is signed in).
namespace Facebook.Unity
{
    public interface IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }
    }
}
