// Result of hiring a worker (WorkerSystem returns it as an int).
public enum Ret_type
{
    ok,
    not_enough,
    occupy,
}
