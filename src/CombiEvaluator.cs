/*
 * Delegates over an index array: one scores a combination, the other receives it.
 */
using UnityEngine;

public delegate float CombiEvaluator( int []indexes);
public delegate void CombiCallback(int []indexes);
