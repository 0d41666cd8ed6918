using System;



using Zallevia.FCT.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Interfaces
{
    /// <summary>
    /// Contract between the configurator host and an SBOX-M plug-in. Each Add call is paired with a
    /// Remove call that takes the same sequence object.
    /// </summary>
    public interface IDevicePlugInModule_SBOX_M
        : IHelp_Host, IHelp_Provider, ITranslation_Host, ITranslation_Provider
    {
        /// <summary>
        /// Trägt die vom PlugIn bereitzustellenden Device-Settings-Elemente in das übergebene Sequenzobjekt ein.
        /// </summary>
        ITabPage_DeviceSettings AddDeviceSettingsControls (SingleSequenz oSingleSequenz);


        /// <summary>
        /// Entfernt die vom PlugIn eingetragenen Device-Settings-Elemente.
        /// </summary>
        void RemoveDeviceSettingsControls (SingleSequenz oSingleSequenz);

        /// <summary>
        /// Trägt die vom PlugIn bereitzustellenden Archiv- und Record-Elemente in das übergebene Sequenzobjekt ein.
        /// </summary>
        ITabPage_ArchiveRecord AddArchiveRecordControls (MultiSequenz oMultiSequenz);


        /// <summary>
        /// Entfernt die vom PlugIn eingetragenen Archiv- und Record-Elemente.
        /// </summary>
        void RemoveArchiveRecordControls (MultiSequenz oMultiSequenz);

        /// <summary>
        /// Ermittelt die eigene Assembly
        /// </summary>
        System.Reflection.Assembly ExecutingAssembly { get; }

        /// <summary>
        /// Ermittelt die eigene Version
        /// </summary>
        Version ExecutingAssemblyVersion { get; }


        /// <summary>
        /// Wird ausgelöst, wenn sich die Umgebung ändert.
        /// </summary>
        event EventHandler EnvironmentChanged;

        /// <summary>
        /// Gibt das verwendete Projektnetzwerk an.
        /// </summary>
        string NetworkName { get; }

        /// <summary>
        /// Liefert einen das Netzwerk spezifizierenden Identifier
        /// </summary>
        ulong NetworkID { get; }

        /// <summary>
        /// Pfad zu den Dateien der Gerätefamilie
        /// </summary>
        string FamilyPath { get; }


        /// <summary>
        /// Gibt den Pfad zum Projektordner an
        /// </summary>
        string ProjectPath { get; }


        /// <summary>
        /// Pfad für Temporärdateien.
        /// </summary>
        string TempFileFolderPath { get; }


        /// <summary>
        /// Gibt an, ob der Ordner für Temporärdateien verwendet wird.
        /// </summary>
        bool UseTempFileFolder { get; }

        /// <summary>
        /// Zugriff zur aktiven Sequenz.
        /// </summary>
        MultiSequenz ActiveMultiSequenz { get; }

        /// <summary>
        /// Verwaltet alle Sequenzen.
        /// </summary>
        MultiSequenzList MultiSequenzArchive { get; }


        /// <summary>
        /// Aktiver Gerätemanager.
        /// </summary>
        DeviceManager ActiveDeviceManager { get; }

        /// <summary>
        /// Persönliche Voreinstellungen.
        /// </summary>
        Preferences Preferences { get; }

        /// <summary>
        /// Wird im laufenden Betrieb immer wieder ausgelöst.
        /// </summary>
        event System.EventHandler DisplayUpdate;
    }
}
