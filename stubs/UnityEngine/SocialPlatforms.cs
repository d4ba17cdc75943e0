// Stand-in for the two UnityEngine.SocialPlatforms namespaces that DeveloperAuthenticatedCredentials imports
// and uses nothing of.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Local { }
}
