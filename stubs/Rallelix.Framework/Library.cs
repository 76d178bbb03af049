// Stand-in for the maker's Rallelix.Framework.Library, which can't be had: only the members that
// the monitor calls.
namespace Rallelix.Framework.Library
{
    public static class SF
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }

    public enum FormType
    {
        FrameForm,
        PopupForm
    }
}
