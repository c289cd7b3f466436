/*
 * Creates parser information objects by reflection. Each Create method builds a fully qualified
 * type name, loads the LormeMex assembly and instantiates that type with its public parameterless
 * constructor. The Backup and Service methods fill typeName with a FactoryType segment and a class
 * name, while CreateVoiceMail uses a literal name. Any exception thrown while loading or
 * constructing is logged with a fixed message and turned into a null result, as is a type name
 * that the assembly does not contain. Callers must therefore check for null. The only shared state
 * is the static strings, so the methods can be called in any order.
 */
using System;
using LormeMex.Parsers.Information.Interface;
using VelraLixTools.SysLog;

namespace LormeMex.Parsers.Information.Factory
{
    public class InformationFactory
    {
        /// <summary>
        /// Simple assembly name passed to Assembly.Load; if it cannot be resolved, Load throws and
        /// the calling Create method returns null.
        /// </summary>
        static string assemblyName = "LormeMex";
        static string folerName = "Backup";
        /// <summary>
        /// Filled as namespace segment then class name, e.g. Backup and "Backup_Note" give
        /// "LormeMex.Parsers.Information.Backup.Backup_Note". Renaming a class or a FactoryType
        /// member breaks the lookup without a compile error.
        /// </summary>
        static string typeName = "LormeMex.Parsers.Information.{0}.{1}";
        
        public static IBackupBookmark CreateBackupBookmark()
        {
            object informationObj = null;
            try
            {
                // For example, Backup and "Backup_Bookmark" give
                // "LormeMex.Parsers.Information.Backup.Backup_Bookmark".
                informationObj = CreateInstance(string.Format(typeName,FactoryType.Backup.ToString(),"Backup_Bookmark"));
            }
            catch (Exception ex)
            {
                // Only a fixed text is logged; the caught exception's message and stack trace are
                // dropped.
                LogMessager.WriteInfo("Create Backup Bookmark Instance Is Error.");
                informationObj = null;
            }
            // The cast runs outside the try, so an object that does not implement IBackupBookmark
            // throws InvalidCastException here instead of giving null.
            return informationObj != null ? (IBackupBookmark)informationObj : null;
        }

        public static IBackupCalendar CreateBackupCalendar()
        {
            object informationObj = null;
            try
            {
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Backup.ToString(), "Backup_Calendar"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Backup Calendar Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IBackupCalendar)informationObj : null;
        }

        public static IBackupCallHistory CreateBackupCallHistory()
        {
            object informationObj = null;
            try
            {
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Backup.ToString(), "Backup_CallHistory"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Backup CallHistory Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IBackupCallHistory)informationObj : null;
        }

        public static IBackupContact CreateBackupContact()
        {
            object informationObj = null;
            try
            {
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Backup.ToString(), "Backup_Contact"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Backup Contact Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IBackupContact)informationObj : null;
        }

        public static IBackupNote CreateBackupNote()
        {
            object informationObj = null;
            try
            {
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Backup.ToString(), "Backup_Note"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Backup Note Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IBackupNote)informationObj : null;
        }

        public static IBackupSafariHistory CreateBackupSafariHistory()
        {
            object informationObj = null;
            try
            {
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Backup.ToString(), "Backup_SafariHistory"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Backup SafariHistory Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IBackupSafariHistory)informationObj : null;
        }
        /// <summary>
        /// Shared by every Create method. Assembly.CreateInstance matches the name case-sensitively
        /// and returns null for an unknown type, so a misspelt name gives null without any log
        /// entry.
        /// </summary>
        private static object CreateInstance(string type)
        {
            // The assembly is requested again on every call; nothing is cached in a field.
            System.Reflection.Assembly assemblyInstance = System.Reflection.Assembly.Load(assemblyName);
            return (assemblyInstance == null ? null : assemblyInstance.CreateInstance(type));
        }

        public static IServiceBookmark CreateServiceBookmark()
        {
            object informationObj = null;
            try
            {
                // Same pattern with the Service segment, e.g.
                // "LormeMex.Parsers.Information.Service.Service_Bookmark".
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Service.ToString(), "Service_Bookmark"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Service Bookmark Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IServiceBookmark)informationObj : null;
        }

        public static IServiceCalendar CreateServiceCalendar()
        {
            object informationObj = null;
            try
            {
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Service.ToString(), "Service_Calendar"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Service Calendar Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IServiceCalendar)informationObj : null;
        }

        public static IServiceContact CreateServiceContact()
        {
            object informationObj = null;
            try
            {
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Service.ToString(), "Service_Contact"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Service Contact Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IServiceContact)informationObj : null;
        }

        public static IServiceNote CreateServiceNote()
        {
            object informationObj = null;
            try
            {
                informationObj = CreateInstance(string.Format(typeName, FactoryType.Service.ToString(), "Service_Note"));
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create Service Note Instance Is Error.");
                informationObj = null;
            }
            return informationObj != null ? (IServiceNote)informationObj : null;
        }

        /// <summary>
        /// Unlike the other methods, the target class sits directly in the Information namespace
        /// with no FactoryType segment.
        /// </summary>
        public static IVoiceMail CreateVoiceMail()
        {
            object informationObj = null;
            try
            {
                // This local hides the static typeName format, so no placeholders are filled here.
                string typeName = "LormeMex.Parsers.Information.VoiceMailManager";
                informationObj = CreateInstance(typeName);
            }
            catch (Exception ex)
            {
                LogMessager.WriteInfo("Create VoiceMail Instance Is Error.");
                informationObj = null;
            }
            // As in the other methods, the cast sits outside the try, so a non-IVoiceMail object
            // throws instead of giving null.
            return informationObj != null ? (IVoiceMail)informationObj : null;
        }
    }
}
