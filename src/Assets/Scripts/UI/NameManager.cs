/*
 * Forwards a save to the name applier at index; an index outside the array throws.
 */
using UnityEngine;

public class NameManager : MonoBehaviour 
{
	[SerializeField] private NameApplier[] nameAppliers;
	public int index = 0;

	public void SaveActiveName()
	{
		GetActiveNameApplier().SaveNewName();
	}

	public NameApplier GetActiveNameApplier()
	{
		return nameAppliers[index];
	}
}
