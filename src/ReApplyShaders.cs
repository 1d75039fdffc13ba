/*
 * Forces every material under this object to look its shader up again by name through Shader.Find,
 * then removes the component 0.1 seconds later. Awake gathers the child renderers and Reset does
 * the reapplying.
 */
using UnityEngine;

public class ReApplyShaders : MonoBehaviour
{
	public Renderer[] _renderers;
	public Material[] _materials;
	public string[] _shaders;
	
	void Awake()
	{
		_renderers = gameObject.GetComponentsInChildren<Renderer>();
		
		Reset();
	}
	
	void Reset()
	{
		foreach (Renderer renderer in _renderers)
		{
			_materials = renderer.sharedMaterials;
			if (_materials == null)
				continue;
			
			// Names are gathered for all materials first; null materials and materials without a
			// shader get an empty name, which the second pass skips. After the loop the public
			// arrays hold only the last renderer's values.
			_shaders = new string[_materials.Length];
			for (int m = 0; m < _materials.Length; m++)
			{
				if (_materials[m] == null)
					_shaders[m] = string.Empty;
				else if (_materials[m].shader != null)
					_shaders[m] = _materials[m].shader.name;
				else
					_shaders[m] = string.Empty;
			}
			for (int m = 0; m < _materials.Length; m++)
			{
				if (_shaders[m].Length == 0)
					continue;

				_materials[m].shader = Shader.Find(_shaders[m]);
			}
		}

		Invoke("DestroySelf", 0.1f);
	}

	void DestroySelf()
	{
		Destroy(this);
	}
}
