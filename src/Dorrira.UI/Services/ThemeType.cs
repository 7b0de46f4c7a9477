/*
 * Names the light and dark UI themes.
 */
namespace Dorrira.UI.Services
{
    public enum ThemeType
    {
        Light,
        Dark
    }
}
