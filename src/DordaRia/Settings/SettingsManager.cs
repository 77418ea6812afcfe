/*
 * Holds the POS and serial printer settings, loads them from JSON files with
 * DataContractJsonSerializer, and writes them back through static save methods. Loading never
 * throws to the caller. Failures are logged and leave the matching property null, which the
 * FentetorPrinter print methods treat as not configured. SettingsIO does the actual file reading
 * and writing for both settings types.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using DordaRia.Line;
using QuabenixPrinterDTO;
using NLog;

namespace DordaRia.Settings
{
  public class SettingsManager
    {
        private readonly Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Exceptions from loading are logged and swallowed, so construction succeeds even with bad
        /// paths.
        /// </summary>
        public SettingsManager(string posPrinterSettingsPath, string serialPrinterSettingsPath)
        {
            try
            {
                LoadSettings(posPrinterSettingsPath, serialPrinterSettingsPath);
            }
            catch (Exception ex)
            {
                _log.Error("Error SettingsManager - SettingManger ", ex);
            }
        }
        
        
        public QuabenixPrinterDTO.Settings.PosPrinterSettings PosPrinterSettings { get; private set; }

        public QuabenixPrinterDTO.Settings.SerialPrinterSettings SerialPrinterSettings { get; private set; }


        /// <summary>
        /// Each property is loaded only while it is still null and only if its file exists. Once
        /// set, later calls with other paths do not replace it, and a missing file silently leaves
        /// it null.
        /// </summary>
        public void LoadSettings(string posPrinterSettingsPath, string serialPrinterSettingsPath)
        {
            if (PosPrinterSettings == null && File.Exists(posPrinterSettingsPath))
            {
                LoadPosSettings(posPrinterSettingsPath);
            }

            if (SerialPrinterSettings == null && File.Exists(serialPrinterSettingsPath))
            {
                LoadSerialSettings(serialPrinterSettingsPath);
            }
        }


        /// <summary>
        /// Returns true only when deserialization produced a SerialPrinterSettings. A failed read
        /// stores null in the property and returns false.
        /// </summary>
        public bool LoadSerialSettings(string path)
        {
            try
            {
                _log.Debug("Loading Serial settings from " + path);
                SerialPrinterSettings =
                    SettingsIO.LoadFromFile(new QuabenixPrinterDTO.Settings.SerialPrinterSettings(), path) as QuabenixPrinterDTO.Settings.SerialPrinterSettings;

                return SerialPrinterSettings != null;
            }
            catch (Exception ex)
            {
                _log.Error("Error LoadSerialSettings - SettingManger ", ex);
                return false;
            }
        }

        public bool LoadPosSettings(string path)
        {
            try
            {
                _log.Debug("Loading Pos settings from " + path);
                PosPrinterSettings = SettingsIO.LoadFromFile(new QuabenixPrinterDTO.Settings.PosPrinterSettings(), path) as QuabenixPrinterDTO.Settings.PosPrinterSettings;
                return PosPrinterSettings != null;
            }
            catch (Exception ex)
            {
                _log.Error("Error LoadPosSettings - SettingManger ", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes only the file. Settings already held by any SettingsManager instance are not
        /// updated.
        /// </summary>
        public static bool SavePrinterSettings(QuabenixPrinterDTO.Settings.PosPrinterSettings toSave,
            string targetPosSettingsPath)
        {
            return SettingsIO.SaveToFile(toSave, targetPosSettingsPath);
        }

        public static bool SaveSerialSettings(QuabenixPrinterDTO.Settings.SerialPrinterSettings toSave,
            string targetSerialSettingsPath)
        {
            return SettingsIO.SaveToFile(toSave, targetSerialSettingsPath);
        }
    }

    internal static class SettingsIO
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The obj argument only supplies the type to deserialize. The result is a new instance, or
        /// null on any error, which is logged.
        /// </summary>
        internal static object LoadFromFile(object obj, string file)
        {
            try
            {
                var jsonSerializer = new DataContractJsonSerializer(obj.GetType());
                using (var stream = new FileStream(file, FileMode.Open))
                {
                    using (var mem = new MemoryStream())
                    {
                        // The whole file is copied into the memory stream's buffer. The stream
                        // stays at position 0, so ReadObject starts from the first byte.
                        mem.SetLength(stream.Length);
                        stream.Read(mem.GetBuffer(), 0, (int)stream.Length);
                        obj = jsonSerializer.ReadObject(mem);
                    }
                }

                return obj;
            }
            catch (Exception ex)
            {
                Log.Error("Error LoadFromFile - SettingsIO ", ex);
                return null;
            }
        }

        internal static bool SaveToFile(object obj, string file)
        {
            try
            {
                using (var mem = new MemoryStream())
                {
                    // Serializing into memory before opening the file means a serialization error
                    // leaves an existing file untouched.
                    new DataContractJsonSerializer(obj.GetType()).WriteObject(mem, obj);
                    // An existing file is truncated so that shorter JSON leaves no old bytes
                    // behind; otherwise the file is created.
                    using (var fileStream = File.Open(file, File.Exists(file) ? FileMode.Truncate : FileMode.OpenOrCreate))
                    {
                        mem.WriteTo(fileStream);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error SaveToFile - SettingsIO ", ex);
                return false;
            }
        }
    }
}
