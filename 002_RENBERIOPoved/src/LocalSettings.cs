/*
 * Keeps the user's sending settings in the appSettings section of a config file under the roaming
 * application-data folder; the static constructor opens it once. Typed properties wrap GetValue
 * and SetValue. Reads return an empty string or false when a key is missing or reading fails, and
 * every write saves the file at once. Instance is a lazily created object over that shared static
 * Configuration.
 */
using NLog;
using System;
using System.Configuration;
using System.Linq;
using System.IO;

namespace RENBERIO.Poved
{
    class LocalSettings
    {
        /// <summary>
        /// Shared by every instance and by the static methods; assigned only in the static
        /// constructor.
        /// </summary>
        static readonly Configuration Configuration;
        private static LocalSettings _instance = null;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The path is fixed under the current user's roaming application-data folder, so each
        /// Windows user gets a separate settings file.
        /// </summary>
        static LocalSettings()
        {
            // Открыть файл настроек в каталоге данных приложения пользователя
            string configFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                        @"WELLAREN INFORM\B2Poved\B2Poved.config");

            var configMap = new ExeConfigurationFileMap();
            configMap.ExeConfigFilename = configFilePath;
            Configuration = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
        }

        private LocalSettings()
        {
        }
        /// <summary>
        /// Ссылка на настройки
        /// </summary>
        public static LocalSettings Instance
        {
            // Created on first access and reused after that; all instances would read the same
            // static Configuration anyway.
            get { return _instance ?? (_instance = new LocalSettings()); }
        }

        /// <summary>
        /// Сертификат отправителя.
        /// </summary>
        public string OkvedSenderCert
        {
            get
            {
                try
                {
                    // GetValue returns null for a missing key, so a missing key and an empty
                    // stored value both end as string.Empty. The catch also maps any exception to
                    // string.Empty.
                    string value = GetValue("Okved_Sender_Cert");
                    if(!string.IsNullOrEmpty(value)) return value;
                }
                catch { } return string.Empty;
            }
            set
            {
                SetValue("Okved_Sender_Cert", value);
            }
        }

        /// <summary>
        /// Сертификат получателя.
        /// </summary>
        public string OkvedReceiverCert
        {
            get
            {
                try
                {
                    string value = GetValue("Okved_Receiver_Cert");
                    if (!string.IsNullOrEmpty(value)) return value;
                }
                catch { } return string.Empty;
            }
            set
            {
                SetValue("Okved_Receiver_Cert", value);
            }
        }

        /// <summary>
        /// Сохранять ли рабочие файлы при отправке запросов на подтверждение ОВЭД.
        /// </summary>
        public bool OkvedSaveWorkFiles
        {
            get
            {
                try
                {
                    // Convert.ToBoolean accepts True or False in any case and gives false for
                    // null. Other text throws FormatException, which the catch turns into false.
                    return Convert.ToBoolean(GetValue("OkvedSaveWorkFiles"));
                }
                catch { } return false;
            }
            set
            {
                // bool.ToString writes True or False, which the getter parses back.
                SetValue("OkvedSaveWorkFiles", value.ToString());
            }
        }

        /// <summary>
        /// Каталог для сохранения рабочих файлов при отправке запросов на подтверждение ОВЭД.
        /// </summary>
        public string OkvedWorkFilesPath
        {
            get
            {
                try
                {
                    string value = GetValue("OkvedWorkFilesPath");
                    if (!string.IsNullOrEmpty(value)) return value;
                }
                catch { } return string.Empty;
            }
            set
            {
                SetValue("OkvedWorkFilesPath", value);
            }
        }
        /// <summary>
        /// Получить текущее значение настройки по ключу.
        /// </summary>
        public static string GetValue(string key)
        {
            string result = null;

            if (Configuration != null)
            {
                try
                {
                    // Checking AllKeys first means a missing key yields null instead of reading
                    // Value from an absent entry.
                    if (Configuration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        result = Configuration.AppSettings.Settings[key].Value;
                    }
                    else
                    {
                        result = null;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed here, so callers only ever see null.
                    NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
                    string errorMessage = "Ошибка при получении значения настройки клиента " + key;
                    _logger.Error(ex, errorMessage);
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Установить значение настройки по ключу.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="value">Новое значение.</param>
        public static void SetValue(string key, string value)
        {
            try
            {
                if (Configuration != null)
                {
                    // The indexer returns null for an absent key, so the key is added once and
                    // overwritten after that; no duplicate keys arise.
                    if (Configuration.AppSettings.Settings[key] == null)
                    {
                        Configuration.AppSettings.Settings.Add(key, value);
                    }
                    else
                    {
                        Configuration.AppSettings.Settings[key].Value = value;
                    }
                    // Each setter call writes the whole file immediately; a failed save is only
                    // logged.
                    Configuration.Save(ConfigurationSaveMode.Full);
                }
            }
            catch (Exception ex)
            {
                NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
                string errorMessage = "Ошибка при записи настройки " + key;
                _logger.Error(ex, errorMessage);
            }
        }

        public static string GetSettingsFilePath()
        {
            // Returns the mapped path built in the static constructor, which is the file both read
            // from and saved to.
            return Configuration.FilePath;
        }
    }
}
