using UnityEngine;

[AddComponentMenu("Vectrosity/VisibilityControlAlways")]
public class VisibilityControlAlways : MonoBehaviour {
	
	private RefInt m_objectNumber;
	public RefInt objectNumber { get { return m_objectNumber; } }
	private VectorLine vectorLine; // track the vector line this object is bound to.
	
	public void Setup (VectorLine line) {
		// VisibilitySetup fills m_objectNumber through the out parameter, so it must run before
		// the draw call that reads its index.
		VectorManager.VisibilitySetup (transform, line, out m_objectNumber);
		VectorManager.DrawArrayLine2 (m_objectNumber.i);
		vectorLine = line;
    }
	
	// Check the destroyed flag, so the cleanup only runs once.
	void OnDestroy () {
        if (destroyed) return;
        destroyed = true;

        // This uses the index that Setup assigned. If Setup never ran, m_objectNumber is still
        // null here.
        VectorManager.VisibilityRemove(m_objectNumber.i);

        // Destroy the line this object is bound to.
        Vector.DestroyLine(ref vectorLine);
    }
	
	private bool destroyed = false; // used to prevent multiple calls to OnDestroy
}
