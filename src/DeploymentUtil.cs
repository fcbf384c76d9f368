using UnityEngine;

/// <summary>
/// Deployments (retries) left, kept in PlayerPrefs; a fresh install starts with 10. Every change
/// raises onDeploymentsChanged.
/// </summary>
public class DeploymentUtil {

	public delegate void DeploymentsChanged();
	public event DeploymentsChanged onDeploymentsChanged;

	public const string deploymentsKey = "Deployments";
	public const int initialDeployments = 10;

	private static DeploymentUtil _instance;

	/// <summary>
	/// Made on first use, so no scene has to hold it.
	/// </summary>
	public static DeploymentUtil instance {
		get {
			if (_instance == null)
				_instance = new DeploymentUtil();
			return _instance;
		}
	}

	public static implicit operator bool (DeploymentUtil util) {
		return !ReferenceEquals(util, null);
	}

	public int getDeploymentsLeft () {
		return PlayerPrefs.GetInt(deploymentsKey, initialDeployments);
	}

	public void addDeployments (int amount) {
		setDeployments(getDeploymentsLeft() + amount);
	}

	/// <summary>
	/// Never goes below 0.
	/// </summary>
	public void removeDeployments (int amount) {
		setDeployments(Mathf.Max(0, getDeploymentsLeft() - amount));
	}

	void setDeployments (int value) {
		bool changed = value != getDeploymentsLeft();
		PlayerPrefs.SetInt(deploymentsKey, value);
		PlayerPrefs.Save();
		if (changed && onDeploymentsChanged != null)
			onDeploymentsChanged();
	}
}
