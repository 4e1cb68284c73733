// Stand-in for the base class that only an Android build generates for Resource.Designer.cs.
namespace _Microsoft.Android.Resource.Designer;

public abstract class ResourceConstant { }
