using System;
using System.Collections;

namespace ShapeBlending
{
public class MaterialManager
{
	/// <summary>
	/// Ajout d'un matérial
	/// </summary>
	/// <param name="mat">matérial</param>
	/// <param name="name">nom du matérial</param>
	public void AddMaterial(Material mat,string name)
	{
		// Hashtable.Add throws on a duplicate name, so the list is only appended after the name
		// was accepted and both collections stay in step.
		m_materials.Add(name,mat);
		m_materialList.Add(mat);
	}

	/// <summary>
	/// Suppression d'un matérial
	/// </summary>
	/// <param name="name">Nom du matérial</param>
	public void DeleteMaterial(string name) {
		// An unknown name gives null from the Hashtable; removing null from the list then does
		// nothing.
		Material mat = (Material) m_materials[name];
		m_materials.Remove(name);
		// ArrayList.Remove drops only the first match, so a material added under two names keeps
		// one list entry after one deletion.
		m_materialList.Remove(mat);
	}

	/// <summary>
	/// Obtenir un matérial depuis le manager
	/// </summary>
	/// <param name="name">Nom du matérial</param>
	public Material GetMaterial(string name)
	{
		return (Material) m_materials[name];
	}

	/// <summary>
	/// Obtenir un matérial depuis le manager
	/// </summary>
	/// <param name="index">index du matérial</param>
	public Material GetMaterial(int index)
	{
		// Negative indices yield null; an index ≥ Count still throws.
		if( index < 0 ) return null;
		return (Material) m_materialList[index];
	}

	public int IndexOf(string name) {
		Material mat = (Material) m_materials[name];
		// Returns -1 for an unknown name since the null lookup is not in the list.
		return m_materialList.IndexOf(mat);
	}

    public int Count {
        get {
            return m_materialList.Count;
        }
    }

	private Hashtable m_materials = new Hashtable();
	private ArrayList m_materialList = new ArrayList();
}
}
