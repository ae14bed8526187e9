namespace JalteTix.Logic.GridHandler
{
}
