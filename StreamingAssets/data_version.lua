-- Data version of the shipped files (read by LoginManager.LoadDataVersion); rep_version marks saved card sets.
return { version = "1.0.0", rep_version = "1" }
