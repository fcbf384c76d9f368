using UnityEngine;
using UnityEngine.UI;

public class SetDeployments : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{	
		GetComponent<Text>().text = DeploymentUtil.instance.getDeploymentsLeft().ToString();
	}

    void OnEnable()
    {
		// Paired with OnDisable so repeated enables don't add duplicate handlers.
		DeploymentUtil.instance.onDeploymentsChanged += ChangeDeploymentsText;

        // Refreshes on each enable, since changes made while disabled aren't received.
        GetComponent<Text>().text = DeploymentUtil.instance.getDeploymentsLeft().ToString();
    }

    public void ChangeDeploymentsText()
    {
        GetComponent<Text>().text = DeploymentUtil.instance.getDeploymentsLeft().ToString();
    }

    void OnDisable()
    {
        // Si no tiene suscriptores, se producía excepción al ir al menú principal
        if (DeploymentUtil.instance)
        {
            DeploymentUtil.instance.onDeploymentsChanged -= ChangeDeploymentsText;
        }
    }
	
}
