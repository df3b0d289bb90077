/*
 * Declares TWLoading as a Controller subclass adding no members.
 */
using UnityEngine;

public class TWLoading : Controller {
}
