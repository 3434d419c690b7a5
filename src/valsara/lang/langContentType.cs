// The per-language asset kinds whose folders SystemLanguageEx.getResoucesPath gives.
namespace Valsara.lang
{
    public enum langContentType
    {
        setting,
        txt,
        sprite,
    }
}
