/*
 * Exposes each setting as a static property backed by one key in the platform store that
 * CrossSettings.Current returns. A getter returns the saved value or, when the key has never been
 * written, the default given in its call; a setter writes the new value at once. The key is the
 * property's own name through nameof, so renaming a property reads a fresh key and loses what was
 * saved under the old one. Nothing is cached here; each read and write goes to the store.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RenlaLor.Helpers
{
    /// <summary>
    /// The app's saved settings, kept by the platform's settings store so they outlive a restart.
    /// Defaults are the values SettingsPage.SetDefault resets to.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// Fetched on every access rather than kept in a field.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        /// <summary>
        /// The flags all read false until they are first saved.
        /// </summary>
        public static bool AutoLogin
        {
            // GetValueOrDefault writes nothing; the default is only returned, so the key stays
            // absent until the setter runs.
            get => AppSettings.GetValueOrDefault(nameof(AutoLogin), false);
            set => AppSettings.AddOrUpdateValue(nameof(AutoLogin), value);
        }

        public static bool AutoQuery
        {
            get => AppSettings.GetValueOrDefault(nameof(AutoQuery), false);
            set => AppSettings.AddOrUpdateValue(nameof(AutoQuery), value);
        }

        public static bool DarkMode
        {
            get => AppSettings.GetValueOrDefault(nameof(DarkMode), false);
            set => AppSettings.AddOrUpdateValue(nameof(DarkMode), value);
        }

        /// <summary>
        /// HasToken and LoginValid are stored apart from Token and ValidTill; nothing here keeps
        /// them in step.
        /// </summary>
        public static bool HasToken
        {
            get => AppSettings.GetValueOrDefault(nameof(HasToken), false);
            set => AppSettings.AddOrUpdateValue(nameof(HasToken), value);
        }

        public static bool LoginValid
        {
            get => AppSettings.GetValueOrDefault(nameof(LoginValid), false);
            set => AppSettings.AddOrUpdateValue(nameof(LoginValid), value);
        }

        public static bool ScanSound
        {
            get => AppSettings.GetValueOrDefault(nameof(ScanSound), false);
            set => AppSettings.AddOrUpdateValue(nameof(ScanSound), value);
        }

        /// <summary>
        /// The power defaults are 15 for every task except stock counting, which starts at 30.
        /// </summary>
        public static int ReceivingPower
        {
            get => AppSettings.GetValueOrDefault(nameof(ReceivingPower), 15);
            set => AppSettings.AddOrUpdateValue(nameof(ReceivingPower), value);
        }

        public static int PutawayPower
        {
            get => AppSettings.GetValueOrDefault(nameof(PutawayPower), 15);
            set => AppSettings.AddOrUpdateValue(nameof(PutawayPower), value);
        }

        public static int PickingPower
        {
            get => AppSettings.GetValueOrDefault(nameof(PickingPower), 15);
            set => AppSettings.AddOrUpdateValue(nameof(PickingPower), value);
        }

        public static int IssuancePower
        {
            get => AppSettings.GetValueOrDefault(nameof(IssuancePower), 15);
            set => AppSettings.AddOrUpdateValue(nameof(IssuancePower), value);
        }

        /// <summary>
        /// Twice the other power defaults.
        /// </summary>
        public static int StockCountPower
        {
            get => AppSettings.GetValueOrDefault(nameof(StockCountPower), 30);
            set => AppSettings.AddOrUpdateValue(nameof(StockCountPower), value);
        }

        public static int OperationPower
        {
            get => AppSettings.GetValueOrDefault(nameof(OperationPower), 15);
            set => AppSettings.AddOrUpdateValue(nameof(OperationPower), value);
        }

        public static int ScanningLimit
        {
            get => AppSettings.GetValueOrDefault(nameof(ScanningLimit), 1000);
            set => AppSettings.AddOrUpdateValue(nameof(ScanningLimit), value);
        }

        public static int LabelAmount
        {
            get => AppSettings.GetValueOrDefault(nameof(LabelAmount), 1);
            set => AppSettings.AddOrUpdateValue(nameof(LabelAmount), value);
        }

        /// <summary>
        /// Reads 0 until a port is saved, so a caller cannot tell an unset port from a saved 0.
        /// </summary>
        public static int ServerPort
        {
            get => AppSettings.GetValueOrDefault(nameof(ServerPort), 0);
            set => AppSettings.AddOrUpdateValue(nameof(ServerPort), value);
        }

        /// <summary>
        /// The string settings default to an empty string, except Language, which defaults to
        /// English.
        /// </summary>
        public static string Instance
        {
            get => AppSettings.GetValueOrDefault(nameof(Instance), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Instance), value);
        }

        /// <summary>
        /// Any text other than "Mandarin" counts as English in IsEnglish, including a misspelt name
        /// or any other language.
        /// </summary>
        public static string Language
        {
            get => AppSettings.GetValueOrDefault(nameof(Language), "English");
            set => AppSettings.AddOrUpdateValue(nameof(Language), value);
        }

        public static string Username
        {
            get => AppSettings.GetValueOrDefault(nameof(Username), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Username), value);
        }

        /// <summary>
        /// Stored as the setter receives it; this property itself neither encrypts nor decrypts.
        /// </summary>
        public static string Password
        {
            get => AppSettings.GetValueOrDefault(nameof(Password), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Password), value);
        }

        public static string Token
        {
            get => AppSettings.GetValueOrDefault(nameof(Token), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Token), value);
        }

        /// <summary>
        /// The store holds one string here, so a list must be turned into text before it is set.
        /// </summary>
        public static string PrefixesSerialized
        {
            get => AppSettings.GetValueOrDefault(nameof(PrefixesSerialized), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(PrefixesSerialized), value);
        }

        public static string ProductionURL
        {
            get => AppSettings.GetValueOrDefault(nameof(ProductionURL), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(ProductionURL), value);
        }

        public static string TestURL
        {
            get => AppSettings.GetValueOrDefault(nameof(TestURL), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(TestURL), value);
        }

        public static string ServerHost
        {
            get => AppSettings.GetValueOrDefault(nameof(ServerHost), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(ServerHost), value);
        }

        /// <summary>
        /// Reads DateTime.MinValue until a value is saved; that is earlier than any real time, so a
        /// comparison with the current time finds it already past.
        /// </summary>
        public static DateTime ValidTill
        {
            get => AppSettings.GetValueOrDefault(nameof(ValidTill), DateTime.MinValue);
            set => AppSettings.AddOrUpdateValue(nameof(ValidTill), value);
        }

        /// <summary>
        /// Language holds "English" or "Mandarin"; texts built in code pick their language from it.
        /// </summary>
        public static bool IsEnglish => Language != "Mandarin";
    }
}
