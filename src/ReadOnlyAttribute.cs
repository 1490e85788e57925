using UnityEngine;

/*
    Tool to make Inspector Read-only
*/
public class ReadOnlyAttribute : PropertyAttribute { }
