namespace MB.CPNT.EZTune.Fan
{
}
