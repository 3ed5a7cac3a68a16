using System.Collections;
using UnityEngine;

/// <summary>
/// Starts a coroutine on the persistent engine object.
/// </summary>
public delegate Coroutine CoroutineRunner(IEnumerator routine);

/// <summary>
/// Stops a coroutine started through a CoroutineRunner.
/// </summary>
public delegate void CoroutineStopper(Coroutine routine);
