/*
 * Contract for the setup wizard's model. It exposes the SevenModeControllers and ClusterNodes
 * collections and a set of text validators plus a space-size validator for user input. It has
 * operations to add and initialise controllers, check a password, test for an HA pair and switch
 * to reconfiguration with an existing password. Two read-write flags, NoPoolConfigured and
 * SkipVserverConfiguration, hold user choices.
 */
using DataONTAP.SystemSetup.Model.Validation;

namespace DataONTAP.SystemSetup.Model
{
    public interface ISystemSetupWizardModel
    {
		SevenModeSystem SevenModeControllers { get; }
        ClusterContext ClusterNodes { get; }
        TextValidator OntapPasswordValidator { get; }

		TextValidator HostNameValidator { get; }
		TextValidator DomainNameValidator { get; }
		TextValidator CifsDomainAdminValidator { get; }
		TextValidator CifsDomainValidator { get; }
		TextValidator CifsShareNameValidator { get; }
		TextValidator NfsExportNameValidator { get; }
		TextValidator VolumeNameValidator { get; }

		SpaceSizeValidator VolumeSizeValidator { get; }

	    void EnableReconfigurationUsingExistingPassword(string controllerPassword);
	    void InitControllerInfo(ControllerInfo controller);
	    bool IsHaPairConfig();
	    void AddController(ControllerInfo controllerInfo);
	    bool CheckPassword(string password);

	    bool NoPoolConfigured { get; set; }

	    /// <summary>
	    /// True when the user chose not to create a storage virtual machine.
	    /// </summary>
	    bool SkipVserverConfiguration { get; set; }
    }
}
