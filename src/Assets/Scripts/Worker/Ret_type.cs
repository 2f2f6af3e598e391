// Result of finishing a job now (WorkerSystem returns it as an int; WorkerListIcon reads 2 as not enough crystals).
public enum Ret_type
{
    ok,
    occupy,
    not_enough,
}
