/*
 * Checks two Russian texts, one a format string with a single placeholder, and that editing a
 * returned dictionary leaves later calls untouched.
 */
using SimplePatchToolCore;
using Xunit;

public class RuLocalizationTests
{
    [Fact]
    public void GetRuLanguageGivesRussianTextsInANewDictionaryEachCall()
    {
        var texts = RuLocalization.GetRuLanguage();

        Assert.Equal("...Готово...", texts[StringId.done]);
        Assert.Equal("Удаление Managed", string.Format(texts[StringId.deleting_name], "Managed"));
        texts.Remove(StringId.done);
        Assert.True(RuLocalization.GetRuLanguage().ContainsKey(StringId.done));
    }
}
