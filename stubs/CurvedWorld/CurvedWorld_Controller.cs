// Stand-in for Curved World (VacuumShaders): the controller holds its pivot; nothing is drawn here to bend.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public Transform pivotPoint;
    }
}
