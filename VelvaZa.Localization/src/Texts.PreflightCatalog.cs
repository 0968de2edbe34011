/*
 * Maps C# members to text keys for the preflight messages. Each parameterless property passes a
 * fixed key to TextStore.Get, and each method passes a fixed key plus its arguments to
 * TextStore.Format, returning whatever string that call produces. The class holds no state of its
 * own, so every read or call goes straight to TextStore and no order of calls is needed. Keys
 * follow one visible rule: "Preflight." followed by the member name with each underscore turned
 * into a dot. The nullable directive makes the object? parameters valid annotations, so callers
 * may pass null to them without a compiler warning.
 */
#nullable enable
namespace VelvaZa.Localization;

/// <summary>Compile-time localized messages and diagnostics text.</summary>
public static partial class Texts
{
    public static partial class Preflight
    {
        /// <summary>
        /// The BlockCatalog_BuiltinFixups entries run from 24 to 95, which is 72 properties, and
        /// each suffix is copied unchanged into the key. Traced for the first one:
        /// BlockCatalog_BuiltinFixups_24 has its underscores turned into dots, giving
        /// "BlockCatalog.BuiltinFixups.24", and is then prefixed, giving
        /// "Preflight.BlockCatalog.BuiltinFixups.24". Each getter is expression-bodied, so it runs
        /// on every access and reading the same property twice calls TextStore.Get twice. A caller
        /// that wants one stable string for a whole report can read it once and keep it.
        /// </summary>
        public static string BlockCatalog_BuiltinFixups_24 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.24");
        public static string BlockCatalog_BuiltinFixups_25 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.25");
        public static string BlockCatalog_BuiltinFixups_26 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.26");
        public static string BlockCatalog_BuiltinFixups_27 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.27");
        public static string BlockCatalog_BuiltinFixups_28 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.28");
        public static string BlockCatalog_BuiltinFixups_29 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.29");
        public static string BlockCatalog_BuiltinFixups_30 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.30");
        public static string BlockCatalog_BuiltinFixups_31 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.31");
        public static string BlockCatalog_BuiltinFixups_32 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.32");
        public static string BlockCatalog_BuiltinFixups_33 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.33");
        /// <summary>
        /// Only the string literal decides which text comes back. Renaming a property leaves its
        /// key untouched, while editing the literal changes the lookup for every caller. The
        /// compiler checks neither that the name and the literal agree nor that the key exists in
        /// the store.
        /// </summary>
        public static string BlockCatalog_BuiltinFixups_34 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.34");
        public static string BlockCatalog_BuiltinFixups_35 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.35");
        public static string BlockCatalog_BuiltinFixups_36 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.36");
        public static string BlockCatalog_BuiltinFixups_37 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.37");
        public static string BlockCatalog_BuiltinFixups_38 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.38");
        public static string BlockCatalog_BuiltinFixups_39 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.39");
        public static string BlockCatalog_BuiltinFixups_40 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.40");
        public static string BlockCatalog_BuiltinFixups_41 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.41");
        public static string BlockCatalog_BuiltinFixups_42 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.42");
        public static string BlockCatalog_BuiltinFixups_43 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.43");
        public static string BlockCatalog_BuiltinFixups_44 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.44");
        public static string BlockCatalog_BuiltinFixups_45 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.45");
        public static string BlockCatalog_BuiltinFixups_46 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.46");
        public static string BlockCatalog_BuiltinFixups_47 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.47");
        public static string BlockCatalog_BuiltinFixups_48 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.48");
        /// <summary>
        /// This class gives the numeric suffixes no meaning beyond the key they produce. A caller
        /// selects a text only by naming the property, so renumbering an entry means changing its
        /// name and its key literal together, and then every call site.
        /// </summary>
        public static string BlockCatalog_BuiltinFixups_49 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.49");
        public static string BlockCatalog_BuiltinFixups_50 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.50");
        public static string BlockCatalog_BuiltinFixups_51 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.51");
        public static string BlockCatalog_BuiltinFixups_52 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.52");
        public static string BlockCatalog_BuiltinFixups_53 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.53");
        public static string BlockCatalog_BuiltinFixups_54 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.54");
        public static string BlockCatalog_BuiltinFixups_55 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.55");
        public static string BlockCatalog_BuiltinFixups_56 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.56");
        public static string BlockCatalog_BuiltinFixups_57 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.57");
        public static string BlockCatalog_BuiltinFixups_58 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.58");
        public static string BlockCatalog_BuiltinFixups_59 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.59");
        public static string BlockCatalog_BuiltinFixups_60 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.60");
        public static string BlockCatalog_BuiltinFixups_61 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.61");
        public static string BlockCatalog_BuiltinFixups_62 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.62");
        public static string BlockCatalog_BuiltinFixups_63 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.63");
        /// <summary>
        /// Every property in this run has the same shape. A copied line that keeps an old key
        /// literal therefore compiles, yet returns another entry's text. When adding or editing a
        /// line, compare the last segment of the name with the last segment of the key, for example
        /// _50 with ".50".
        /// </summary>
        public static string BlockCatalog_BuiltinFixups_64 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.64");
        public static string BlockCatalog_BuiltinFixups_65 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.65");
        public static string BlockCatalog_BuiltinFixups_66 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.66");
        public static string BlockCatalog_BuiltinFixups_67 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.67");
        public static string BlockCatalog_BuiltinFixups_68 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.68");
        public static string BlockCatalog_BuiltinFixups_69 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.69");
        public static string BlockCatalog_BuiltinFixups_70 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.70");
        public static string BlockCatalog_BuiltinFixups_71 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.71");
        public static string BlockCatalog_BuiltinFixups_72 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.72");
        public static string BlockCatalog_BuiltinFixups_73 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.73");
        /// <summary>
        /// Each getter is a single expression with no guard or try block. Any exception
        /// TextStore.Get raises for a key reaches the caller of the property unchanged, and this
        /// class substitutes no default string.
        /// </summary>
        public static string BlockCatalog_BuiltinFixups_74 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.74");
        public static string BlockCatalog_BuiltinFixups_75 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.75");
        public static string BlockCatalog_BuiltinFixups_76 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.76");
        public static string BlockCatalog_BuiltinFixups_77 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.77");
        public static string BlockCatalog_BuiltinFixups_78 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.78");
        public static string BlockCatalog_BuiltinFixups_79 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.79");
        public static string BlockCatalog_BuiltinFixups_80 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.80");
        public static string BlockCatalog_BuiltinFixups_81 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.81");
        public static string BlockCatalog_BuiltinFixups_82 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.82");
        public static string BlockCatalog_BuiltinFixups_83 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.83");
        public static string BlockCatalog_BuiltinFixups_84 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.84");
        public static string BlockCatalog_BuiltinFixups_85 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.85");
        public static string BlockCatalog_BuiltinFixups_86 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.86");
        public static string BlockCatalog_BuiltinFixups_87 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.87");
        public static string BlockCatalog_BuiltinFixups_88 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.88");
        public static string BlockCatalog_BuiltinFixups_89 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.89");
        public static string BlockCatalog_BuiltinFixups_90 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.90");
        public static string BlockCatalog_BuiltinFixups_91 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.91");
        public static string BlockCatalog_BuiltinFixups_92 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.92");
        public static string BlockCatalog_BuiltinFixups_93 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.93");
        public static string BlockCatalog_BuiltinFixups_94 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.94");
        /// <summary>
        /// BlockCatalog_BuiltinFixups_95 is the last member of the group. An entry continuing the
        /// sequence would be named _96 and would read the key
        /// "Preflight.BlockCatalog.BuiltinFixups.96", following the same name-to-key rule.
        /// </summary>
        public static string BlockCatalog_BuiltinFixups_95 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.95");

        /// <summary>
        /// The BuiltinProperties_Create group has 89 properties and numbers its start differently.
        /// The first member has no suffix and maps to "Preflight.BuiltinProperties.Create". The
        /// next is _2, mapping to "Preflight.BuiltinProperties.Create.2", and no _1 or ".1" exists.
        /// A member added as _1 would therefore need a key of its own, because it would not alias
        /// the unsuffixed one.
        /// </summary>
        public static string BuiltinProperties_Create => TextStore.Get("Preflight.BuiltinProperties.Create");
        public static string BuiltinProperties_Create_2 => TextStore.Get("Preflight.BuiltinProperties.Create.2");
        public static string BuiltinProperties_Create_3 => TextStore.Get("Preflight.BuiltinProperties.Create.3");
        public static string BuiltinProperties_Create_4 => TextStore.Get("Preflight.BuiltinProperties.Create.4");
        public static string BuiltinProperties_Create_5 => TextStore.Get("Preflight.BuiltinProperties.Create.5");
        public static string BuiltinProperties_Create_6 => TextStore.Get("Preflight.BuiltinProperties.Create.6");
        public static string BuiltinProperties_Create_7 => TextStore.Get("Preflight.BuiltinProperties.Create.7");
        public static string BuiltinProperties_Create_8 => TextStore.Get("Preflight.BuiltinProperties.Create.8");
        public static string BuiltinProperties_Create_9 => TextStore.Get("Preflight.BuiltinProperties.Create.9");
        public static string BuiltinProperties_Create_10 => TextStore.Get("Preflight.BuiltinProperties.Create.10");
        public static string BuiltinProperties_Create_11 => TextStore.Get("Preflight.BuiltinProperties.Create.11");
        public static string BuiltinProperties_Create_12 => TextStore.Get("Preflight.BuiltinProperties.Create.12");
        public static string BuiltinProperties_Create_13 => TextStore.Get("Preflight.BuiltinProperties.Create.13");
        public static string BuiltinProperties_Create_14 => TextStore.Get("Preflight.BuiltinProperties.Create.14");
        public static string BuiltinProperties_Create_15 => TextStore.Get("Preflight.BuiltinProperties.Create.15");
        public static string BuiltinProperties_Create_16 => TextStore.Get("Preflight.BuiltinProperties.Create.16");
        public static string BuiltinProperties_Create_17 => TextStore.Get("Preflight.BuiltinProperties.Create.17");
        /// <summary>
        /// A mid-group example: BuiltinProperties_Create_18 reads
        /// "Preflight.BuiltinProperties.Create.18". Within this group the suffix in each name
        /// matches the final key segment, so the text entry can be found from a call site by its
        /// name alone.
        /// </summary>
        public static string BuiltinProperties_Create_18 => TextStore.Get("Preflight.BuiltinProperties.Create.18");
        public static string BuiltinProperties_Create_19 => TextStore.Get("Preflight.BuiltinProperties.Create.19");
        public static string BuiltinProperties_Create_20 => TextStore.Get("Preflight.BuiltinProperties.Create.20");
        public static string BuiltinProperties_Create_21 => TextStore.Get("Preflight.BuiltinProperties.Create.21");
        public static string BuiltinProperties_Create_22 => TextStore.Get("Preflight.BuiltinProperties.Create.22");
        public static string BuiltinProperties_Create_23 => TextStore.Get("Preflight.BuiltinProperties.Create.23");
        public static string BuiltinProperties_Create_24 => TextStore.Get("Preflight.BuiltinProperties.Create.24");
        public static string BuiltinProperties_Create_25 => TextStore.Get("Preflight.BuiltinProperties.Create.25");
        public static string BuiltinProperties_Create_26 => TextStore.Get("Preflight.BuiltinProperties.Create.26");
        public static string BuiltinProperties_Create_27 => TextStore.Get("Preflight.BuiltinProperties.Create.27");
        public static string BuiltinProperties_Create_28 => TextStore.Get("Preflight.BuiltinProperties.Create.28");
        public static string BuiltinProperties_Create_29 => TextStore.Get("Preflight.BuiltinProperties.Create.29");
        public static string BuiltinProperties_Create_30 => TextStore.Get("Preflight.BuiltinProperties.Create.30");
        public static string BuiltinProperties_Create_31 => TextStore.Get("Preflight.BuiltinProperties.Create.31");
        public static string BuiltinProperties_Create_32 => TextStore.Get("Preflight.BuiltinProperties.Create.32");
        public static string BuiltinProperties_Create_33 => TextStore.Get("Preflight.BuiltinProperties.Create.33");
        public static string BuiltinProperties_Create_34 => TextStore.Get("Preflight.BuiltinProperties.Create.34");
        public static string BuiltinProperties_Create_35 => TextStore.Get("Preflight.BuiltinProperties.Create.35");
        public static string BuiltinProperties_Create_36 => TextStore.Get("Preflight.BuiltinProperties.Create.36");
        public static string BuiltinProperties_Create_37 => TextStore.Get("Preflight.BuiltinProperties.Create.37");
        public static string BuiltinProperties_Create_38 => TextStore.Get("Preflight.BuiltinProperties.Create.38");
        public static string BuiltinProperties_Create_39 => TextStore.Get("Preflight.BuiltinProperties.Create.39");
        public static string BuiltinProperties_Create_40 => TextStore.Get("Preflight.BuiltinProperties.Create.40");
        public static string BuiltinProperties_Create_41 => TextStore.Get("Preflight.BuiltinProperties.Create.41");
        public static string BuiltinProperties_Create_42 => TextStore.Get("Preflight.BuiltinProperties.Create.42");
        public static string BuiltinProperties_Create_43 => TextStore.Get("Preflight.BuiltinProperties.Create.43");
        public static string BuiltinProperties_Create_44 => TextStore.Get("Preflight.BuiltinProperties.Create.44");
        public static string BuiltinProperties_Create_45 => TextStore.Get("Preflight.BuiltinProperties.Create.45");
        public static string BuiltinProperties_Create_46 => TextStore.Get("Preflight.BuiltinProperties.Create.46");
        public static string BuiltinProperties_Create_47 => TextStore.Get("Preflight.BuiltinProperties.Create.47");
        /// <summary>
        /// These getters take no culture or other argument. The text they return therefore depends
        /// only on the key and on TextStore, and any choice of language happens inside TextStore
        /// rather than in this class.
        /// </summary>
        public static string BuiltinProperties_Create_48 => TextStore.Get("Preflight.BuiltinProperties.Create.48");
        public static string BuiltinProperties_Create_49 => TextStore.Get("Preflight.BuiltinProperties.Create.49");
        public static string BuiltinProperties_Create_50 => TextStore.Get("Preflight.BuiltinProperties.Create.50");
        public static string BuiltinProperties_Create_51 => TextStore.Get("Preflight.BuiltinProperties.Create.51");
        public static string BuiltinProperties_Create_52 => TextStore.Get("Preflight.BuiltinProperties.Create.52");
        public static string BuiltinProperties_Create_53 => TextStore.Get("Preflight.BuiltinProperties.Create.53");
        public static string BuiltinProperties_Create_54 => TextStore.Get("Preflight.BuiltinProperties.Create.54");
        public static string BuiltinProperties_Create_55 => TextStore.Get("Preflight.BuiltinProperties.Create.55");
        public static string BuiltinProperties_Create_56 => TextStore.Get("Preflight.BuiltinProperties.Create.56");
        public static string BuiltinProperties_Create_57 => TextStore.Get("Preflight.BuiltinProperties.Create.57");
        public static string BuiltinProperties_Create_58 => TextStore.Get("Preflight.BuiltinProperties.Create.58");
        public static string BuiltinProperties_Create_59 => TextStore.Get("Preflight.BuiltinProperties.Create.59");
        public static string BuiltinProperties_Create_60 => TextStore.Get("Preflight.BuiltinProperties.Create.60");
        public static string BuiltinProperties_Create_61 => TextStore.Get("Preflight.BuiltinProperties.Create.61");
        public static string BuiltinProperties_Create_62 => TextStore.Get("Preflight.BuiltinProperties.Create.62");
        public static string BuiltinProperties_Create_63 => TextStore.Get("Preflight.BuiltinProperties.Create.63");
        public static string BuiltinProperties_Create_64 => TextStore.Get("Preflight.BuiltinProperties.Create.64");
        public static string BuiltinProperties_Create_65 => TextStore.Get("Preflight.BuiltinProperties.Create.65");
        public static string BuiltinProperties_Create_66 => TextStore.Get("Preflight.BuiltinProperties.Create.66");
        public static string BuiltinProperties_Create_67 => TextStore.Get("Preflight.BuiltinProperties.Create.67");
        /// <summary>
        /// Reading BuiltinProperties_Create_60, for instance, evaluates
        /// TextStore.Get("Preflight.BuiltinProperties.Create.60") at that moment and returns its
        /// result directly, so no value is kept between reads.
        /// </summary>
        public static string BuiltinProperties_Create_68 => TextStore.Get("Preflight.BuiltinProperties.Create.68");
        public static string BuiltinProperties_Create_69 => TextStore.Get("Preflight.BuiltinProperties.Create.69");
        public static string BuiltinProperties_Create_70 => TextStore.Get("Preflight.BuiltinProperties.Create.70");
        public static string BuiltinProperties_Create_71 => TextStore.Get("Preflight.BuiltinProperties.Create.71");
        public static string BuiltinProperties_Create_72 => TextStore.Get("Preflight.BuiltinProperties.Create.72");
        public static string BuiltinProperties_Create_73 => TextStore.Get("Preflight.BuiltinProperties.Create.73");
        public static string BuiltinProperties_Create_74 => TextStore.Get("Preflight.BuiltinProperties.Create.74");
        public static string BuiltinProperties_Create_75 => TextStore.Get("Preflight.BuiltinProperties.Create.75");
        public static string BuiltinProperties_Create_76 => TextStore.Get("Preflight.BuiltinProperties.Create.76");
        public static string BuiltinProperties_Create_77 => TextStore.Get("Preflight.BuiltinProperties.Create.77");
        public static string BuiltinProperties_Create_78 => TextStore.Get("Preflight.BuiltinProperties.Create.78");
        public static string BuiltinProperties_Create_79 => TextStore.Get("Preflight.BuiltinProperties.Create.79");
        public static string BuiltinProperties_Create_80 => TextStore.Get("Preflight.BuiltinProperties.Create.80");
        public static string BuiltinProperties_Create_81 => TextStore.Get("Preflight.BuiltinProperties.Create.81");
        public static string BuiltinProperties_Create_82 => TextStore.Get("Preflight.BuiltinProperties.Create.82");
        public static string BuiltinProperties_Create_83 => TextStore.Get("Preflight.BuiltinProperties.Create.83");
        public static string BuiltinProperties_Create_84 => TextStore.Get("Preflight.BuiltinProperties.Create.84");
        public static string BuiltinProperties_Create_85 => TextStore.Get("Preflight.BuiltinProperties.Create.85");
        public static string BuiltinProperties_Create_86 => TextStore.Get("Preflight.BuiltinProperties.Create.86");
        public static string BuiltinProperties_Create_87 => TextStore.Get("Preflight.BuiltinProperties.Create.87");
        public static string BuiltinProperties_Create_88 => TextStore.Get("Preflight.BuiltinProperties.Create.88");
        /// <summary>
        /// BuiltinProperties_Create_89 is the group's last member. Counting the unsuffixed name
        /// plus suffixes 2 through 89, each appearing once, the 89 properties use 89 distinct keys.
        /// </summary>
        public static string BuiltinProperties_Create_89 => TextStore.Get("Preflight.BuiltinProperties.Create.89");

        /// <summary>
        /// The three LightToneSettings_ValidateCompositeGraySize members number the same way as
        /// BuiltinProperties_Create: the bare name first, then _2 and _3, which give keys ending
        /// "ValidateCompositeGraySize", ".2" and ".3". They are plain properties, so nothing is
        /// passed to TextStore, and any values a message should show must be added by the caller.
        /// </summary>
        public static string LightToneSettings_ValidateCompositeGraySize => TextStore.Get("Preflight.LightToneSettings.ValidateCompositeGraySize");
        public static string LightToneSettings_ValidateCompositeGraySize_2 => TextStore.Get("Preflight.LightToneSettings.ValidateCompositeGraySize.2");
        public static string LightToneSettings_ValidateCompositeGraySize_3 => TextStore.Get("Preflight.LightToneSettings.ValidateCompositeGraySize.3");

        /// <summary>Формат: {0} регионов серой заливки; показано {1} подробных наблюдений; {2} — суммарная доля страниц; {3} — суммарная доля площади страниц</summary>
        public static string LightToneCheck_CompositeGrayRegions(object? a0, object? a1, object? a2, object? a3) => TextStore.Format("Preflight.LightToneCheck.CompositeGrayRegions", a0, a1, a2, a3);
        /// <summary>
        /// From here on, parameterless properties are interleaved with formatting methods. Those
        /// methods pass a0, a1 and so on to TextStore.Format in order, so argument position n fills
        /// placeholder {n} as listed in each method's summary. Because every parameter is object?,
        /// swapping two arguments at a call site still compiles but sends the values to the wrong
        /// placeholders. CompositeGrayTitleRu, CompositeGrayAdviceRu and CompositeGrayMethodRu
        /// share the "Preflight.LightToneCheck." prefix with LightToneCheck_CompositeGrayRegions.
        /// </summary>
        public static string LightToneCheck_CompositeGrayTitleRu => TextStore.Get("Preflight.LightToneCheck.CompositeGrayTitleRu");
        public static string LightToneCheck_CompositeGrayAdviceRu => TextStore.Get("Preflight.LightToneCheck.CompositeGrayAdviceRu");
        /// <summary>
        /// Like its Title and Advice neighbours, CompositeGrayMethodRu keeps the Ru ending in both
        /// its name and its key, so searching for the key text finds the property and the reverse
        /// also works.
        /// </summary>
        public static string LightToneCheck_CompositeGrayMethodRu => TextStore.Get("Preflight.LightToneCheck.CompositeGrayMethodRu");
        /// <summary>Формат: {0} — доля площади страницы серой заливки; {1} — размер; {2} — целевая яркость; {3} — фактический цвет; {4} — причина проблемы</summary>
        public static string LightToneCheck_GrayMessageRu(object? a0, object? a1, object? a2, object? a3, object? a4) => TextStore.Format("Preflight.LightToneCheck.GrayMessageRu", a0, a1, a2, a3, a4);
        /// <summary>Формат: {0} — код визуального маркера; {1} — причина проблемы</summary>
        public static string LightToneCheck_MessageRu(object? a0, object? a1) => TextStore.Format("Preflight.LightToneCheck.MessageRu", a0, a1);
        /// <summary>
        /// LightToneCheck_MessageRu_2 is a property, even though MessageRu and MessageRu_3 to _8
        /// are methods. The suffix sequence is shared across both kinds, so the key
        /// "Preflight.LightToneCheck.MessageRu.2" goes through TextStore.Get and receives no
        /// arguments. Making it a method would mean switching to TextStore.Format and changing
        /// every call site, because a property and a method with the same name cannot both exist in
        /// one class.
        /// </summary>
        public static string LightToneCheck_MessageRu_2 => TextStore.Get("Preflight.LightToneCheck.MessageRu.2");
        /// <summary>Формат: {0} — доля площади страницы; {1} — размер визуального маркера; {2} — целевая яркость</summary>
        public static string LightToneCheck_MessageRu_3(object? a0, object? a1, object? a2) => TextStore.Format("Preflight.LightToneCheck.MessageRu.3", a0, a1, a2);
        /// <summary>Формат: {0} — доля площади страницы; {1} — размер заливки; {2} — целевая яркость</summary>
        public static string LightToneCheck_MessageRu_4(object? a0, object? a1, object? a2) => TextStore.Format("Preflight.LightToneCheck.MessageRu.4", a0, a1, a2);
        /// <summary>Формат: {0} — целевая яркость; {1} — фактический цвет</summary>
        public static string LightToneCheck_MessageRu_5(object? a0, object? a1) => TextStore.Format("Preflight.LightToneCheck.MessageRu.5", a0, a1);
        /// <summary>Формат: {0} — доля площади страницы; {1} — размер визуального маркера; {2} — целевая яркость</summary>
        public static string LightToneCheck_MessageRu_6(object? a0, object? a1, object? a2) => TextStore.Format("Preflight.LightToneCheck.MessageRu.6", a0, a1, a2);
        /// <summary>Формат: {0} — целевая яркость; {1} — фактический цвет</summary>
        public static string LightToneCheck_MessageRu_7(object? a0, object? a1) => TextStore.Format("Preflight.LightToneCheck.MessageRu.7", a0, a1);
        /// <summary>Формат: {0} — доля площади страницы; {1} — размер фрагмента; {2} — НЕ предупреждение</summary>
        public static string LightToneCheck_MessageRu_8(object? a0, object? a1, object? a2) => TextStore.Format("Preflight.LightToneCheck.MessageRu.8", a0, a1, a2);
        /// <summary>
        /// The six LightToneCheck_TitleRu properties follow the same numbering. The bare name maps
        /// to "Preflight.LightToneCheck.TitleRu", and _2 to _6 append ".2" to ".6". Unlike the
        /// message methods above, these titles take no arguments, so every finding that uses one
        /// title property gets identical text.
        /// </summary>
        public static string LightToneCheck_TitleRu => TextStore.Get("Preflight.LightToneCheck.TitleRu");
        public static string LightToneCheck_TitleRu_2 => TextStore.Get("Preflight.LightToneCheck.TitleRu.2");
        public static string LightToneCheck_TitleRu_3 => TextStore.Get("Preflight.LightToneCheck.TitleRu.3");
        public static string LightToneCheck_TitleRu_4 => TextStore.Get("Preflight.LightToneCheck.TitleRu.4");
        public static string LightToneCheck_TitleRu_5 => TextStore.Get("Preflight.LightToneCheck.TitleRu.5");
        /// <summary>
        /// TitleRu_6 carries the highest title suffix. TitleRu numbering is independent of
        /// MessageRu numbering, so TitleRu_3 and MessageRu_3 are unrelated keys despite the
        /// matching number.
        /// </summary>
        public static string LightToneCheck_TitleRu_6 => TextStore.Get("Preflight.LightToneCheck.TitleRu.6");

        /// <summary>Формат: {0} — размер текста</summary>
        public static string OutlinedTextCheck_Message(object? a0) => TextStore.Format("Preflight.OutlinedTextCheck.Message", a0);
        /// <summary>Формат: {0} — количество визуальных областей; {1} — количество регионов с текстом</summary>
        public static string OutlinedTextCheck_Message_2(object? a0, object? a1) => TextStore.Format("Preflight.OutlinedTextCheck.Message.2", a0, a1);
        /// <summary>Формат: {0} — размер текста; {1} — код маркера области; {2} — код региона с найденным текстом; {3} — порог пересечения (0.6 = 60%)</summary>
        public static string OutlinedTextCheck_Message_3(object? a0, object? a1, object? a2, object? a3) => TextStore.Format("Preflight.OutlinedTextCheck.Message.3", a0, a1, a2, a3);
        /// <summary>
        /// Analyzers_Run shows the shared-suffix scheme again. The unsuffixed key and suffixes 3
        /// and 5 are properties read with TextStore.Get. Suffixes 2, 4 and 6 are methods: they
        /// format a block kind, and _6 formats an analyzer as well. Nothing in this class requires
        /// that alternation, so a new member would take suffix 7 in whichever form it needs.
        /// </summary>
        public static string Analyzers_Run => TextStore.Get("Preflight.Analyzers.Run");
        /// <summary>Формат: {0} — вид блока</summary>
        public static string Analyzers_Run_2(object? a0) => TextStore.Format("Preflight.Analyzers.Run.2", a0);
        /// <summary>
        /// Analyzers_Run_3 reads the key "Preflight.Analyzers.Run.3". It sits between the
        /// one-argument methods _2 and _4 but shares nothing with them beyond the key prefix.
        /// </summary>
        public static string Analyzers_Run_3 => TextStore.Get("Preflight.Analyzers.Run.3");
        /// <summary>Формат: {0} — вид блока</summary>
        public static string Analyzers_Run_4(object? a0) => TextStore.Format("Preflight.Analyzers.Run.4", a0);
        /// <summary>
        /// Analyzers_Run_5 is the last parameterless member of the Run group, and its key is
        /// "Preflight.Analyzers.Run.5".
        /// </summary>
        public static string Analyzers_Run_5 => TextStore.Get("Preflight.Analyzers.Run.5");
        /// <summary>Формат: {0} — вид блока; {1} — анализатор</summary>
        public static string Analyzers_Run_6(object? a0, object? a1) => TextStore.Format("Preflight.Analyzers.Run.6", a0, a1);
        /// <summary>Формат: {0} — блоки; {1} — анализаторы</summary>
        public static string Analyzers_Flush(object? a0, object? a1) => TextStore.Format("Preflight.Analyzers.Flush", a0, a1);
        /// <summary>
        /// Analyzers_OutlinedText pairs with the one-argument method Analyzers_OutlinedText_2
        /// below, which formats a page into "Preflight.Analyzers.OutlinedText.2". These keys sit
        /// under "Preflight.Analyzers.", apart from the OutlinedTextCheck_Message keys above, so
        /// the two groups are separate texts even though their names overlap.
        /// </summary>
        public static string Analyzers_OutlinedText => TextStore.Get("Preflight.Analyzers.OutlinedText");
        /// <summary>Формат: {0} — страница</summary>
        public static string Analyzers_OutlinedText_2(object? a0) => TextStore.Format("Preflight.Analyzers.OutlinedText.2", a0);
        /// <summary>
        /// Analyzers_Incomplete is a single unnumbered key, "Preflight.Analyzers.Incomplete", with
        /// no numbered siblings. It never takes arguments, so every caller receives the same text
        /// for it.
        /// </summary>
        public static string Analyzers_Incomplete => TextStore.Get("Preflight.Analyzers.Incomplete");
        /// <summary>Формат: {0} — регион</summary>
        public static string FixupAbort_Text(object? a0) => TextStore.Format("Preflight.FixupAbort.Text", a0);
        /// <summary>Формат: {0} — регион</summary>
        public static string FixupAbort_Text_2(object? a0) => TextStore.Format("Preflight.FixupAbort.Text.2", a0);
        /// <summary>
        /// FixupAbort_Text_3 is a parameterless property that follows the two one-argument methods
        /// FixupAbort_Text and FixupAbort_Text_2, each of which formats a region. In this group the
        /// unsuffixed name is a method, not a property. The first FixupAbort key,
        /// "Preflight.FixupAbort.Text", is therefore resolved through TextStore.Format rather than
        /// TextStore.Get.
        /// </summary>
        public static string FixupAbort_Text_3 => TextStore.Get("Preflight.FixupAbort.Text.3");
    }
}
