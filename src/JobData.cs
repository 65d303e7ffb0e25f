/*
 * Describes one job: its id, name, color, attribute JSON, icon, and the harvest and craft entries
 * that JobManager attaches after loading the jobs.
 */
using System.Collections.Generic;
using UnityEngine;

public class JobData : ISerializable
{
	public string Id { get; set; }
	public string Name { get; set; }
	public string ColorJob { get; set; }
	public SimpleJSON.JSONObject JobAttributes { get; set; }
	public List<HarvestData> RecoltOfJob{get;set;}
	public List<CraftData> CraftOfJob{get;set;}
	public string Icon {get;set;}

    /// <summary>
    /// A public field that is not among the names returned by SerializableAttributes.
    /// </summary>
    public string GainObjectParticularities;

    public List<string> SerializableAttributes { get {
        return new List<string>(){
                "Id",
                "Name",
                "ColorJob",
                "JobAttributes",
                "RecoltOfJob",
                "CraftOfJob",
                "Icon"
            };
        } }

    public JobData() {
    }

	/// <summary>
	/// Starts both lists empty so the loaders can append at once. The parameterless constructor
	/// leaves them null.
	/// </summary>
	public JobData(string id, string name, string colorJob, SimpleJSON.JSONObject jobAttributes, string icon) {
		Id = id;
		Name = name;
		ColorJob = colorJob;
		JobAttributes = jobAttributes;
		RecoltOfJob = new List<HarvestData>();
		CraftOfJob = new List<CraftData>();
		Icon = icon;
	}
}
